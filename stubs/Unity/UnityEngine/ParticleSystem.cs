// Stand-in of Unity's engine for this project: ParticleSystem, state only (no particles are drawn).
// Its clock is scaled game time; it emits while playing (a non-looping system for `duration`, then it
// stops) and what it emitted stays alive for `startLifetime`.
namespace UnityEngine
{
	public class ParticleSystem : MonoBehaviour
	{
		enum State { Stopped, Playing, Paused }

		public bool playOnAwake = true;
		public bool loop = true;
		public float duration = 5f;
		public float startDelay;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public Color startColor = Color.white;
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;

		State state;
		float age;              // system time since Play
		float lastEmit = -1f;   // age of the last emission; -1 none

		public bool isPlaying { get { return state == State.Playing; } }
		public bool isStopped { get { return state == State.Stopped; } }

		ParticleSystem[] Systems(bool withChildren)
		{
			if (!withChildren) return new[] { this };
			var list = new System.Collections.Generic.List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
			if (!list.Contains(this)) list.Insert(0, this);
			return list.ToArray();
		}

		/// Playing, or some emitted particle still lives.
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				if (p.state == State.Playing || (p.lastEmit >= 0 && p.age < p.lastEmit + p.startLifetime)) return true;
			return false;
		}

		public void Play() { Play(true); }
		/// From stopped: starts again at time 0; from paused: goes on.
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (p.state == State.Stopped) p.age = 0f;
				p.state = State.Playing;
			}
		}

		public void Stop() { Stop(true); }
		/// Ends the emission; emitted particles live on.
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.state = State.Stopped; }

		/// Runs the system forward by t seconds (from the start when restart) and leaves it paused, as Unity does.
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (restart) { p.age = 0f; p.lastEmit = -1f; p.state = State.Playing; }
				else if (p.state != State.Stopped) p.state = State.Playing;
				p.Advance(t);
				if (p.state == State.Playing) p.state = State.Paused;
			}
		}

		void Advance(float dt)
		{
			if (state == State.Paused || dt <= 0f) return;
			float before = age;
			age += dt * playbackSpeed;
			if (state != State.Playing) return;
			float end = loop ? float.PositiveInfinity : startDelay + duration;
			float from = Mathf.Max(before, startDelay), to = Mathf.Min(age, end);
			if (enableEmission && emissionRate > 0f && to >= from && age >= startDelay)
				lastEmit = to;
			if (age >= end) state = State.Stopped;
		}

		void Update() { Advance(Time.deltaTime); }

		void OnEnable() { if (playOnAwake) Play(false); }
		void OnDisable() { state = State.Stopped; lastEmit = -1f; }
	}
}
