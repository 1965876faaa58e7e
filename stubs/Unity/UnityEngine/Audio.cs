// Stand-in of Unity's engine for this project: AudioClip and AudioSource. No sound device: a source
// records what it plays (AudioSource.played) and keeps its playing state by the clock.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		/// Seconds.
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class AudioSource : MonoBehaviour
	{
		/// Host hook: names of the clips played (Play and PlayOneShot), oldest first (the last 1000).
		public static readonly List<string> played = new List<string>();
		/// Host hook: how many clips have been played in all.
		public static int playCount;

		public AudioClip clip;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;

		bool playing;
		float endTime, oneShotEnd;

		float Now { get { return Time.realtimeSinceStartup; } }
		float Seconds(AudioClip c) { return c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f); }

		public bool isPlaying
		{
			get { return isActiveAndEnabled && ((playing && (loop || Now < endTime)) || Now < oneShotEnd); }
		}

		/// A disabled source (or one on an inactive object) does not play, as in Unity.
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			playing = true;
			endTime = Now + Seconds(clip);
			Record(clip);
		}

		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale)
		{
			if (c == null || !isActiveAndEnabled) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Now + Seconds(c));
			Record(c);
		}

		public void Stop() { playing = false; oneShotEnd = 0f; }

		static void Record(AudioClip c)
		{
			lock (played)
			{
				playCount++;
				played.Add(c.name);
				if (played.Count > 1000) played.RemoveAt(0);
			}
		}

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
	}
}
