/*
 * Central audio player reached through a static Instance: clips are indexed by name in Awake, and
 * short and long sound effects are spread round-robin over two pools of AudioSources. One more
 * source plays background music. Sound and music switches are mirrored between the UI toggles, the
 * AudioSources' enabled flags and PlayerData, so disabling a source is what mutes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MediaPlayer : MonoBehaviour {
	public static MediaPlayer Instance;
	
	public AudioClip[] clips;
	public AudioSource[] longSoundSources;
	public AudioSource[] soundSources = new AudioSource[3];
	public AudioSource musicPlayer;

	/// <summary>
	/// Keyed by clip name; Dictionary.Add throws if two clips share a name, and playing an unknown
	/// name throws KeyNotFoundException.
	/// </summary>
	Dictionary<string, AudioClip> soundsDic = new Dictionary<string, AudioClip>();
	public UIToggle soundToggle;
	public UIToggle musicToggle;
	int currentSource;
	int currentLongSource;

	void Awake()
	{
		Instance = this;
		foreach (AudioClip clip in clips) {
			soundsDic.Add(clip.name,clip);
		}
		if (soundToggle) {
			soundToggle.value=PlayerData.Instance.enableSound;
		}
		if (musicToggle) {
			musicToggle.value=PlayerData.Instance.enableMusic;
		}
		InitBGM(PlayerData.Instance.enableMusic);
		InitSound(PlayerData.Instance.enableSound);
	}
	
	void OnDestroy()
	{
		Instance = null;
	}

	void InsPlaySound(string soundName){

		// The index is advanced before use, so starting from 0 the first sound goes to source 1.
		// With three sources the order is 1, 2, 0, 1 and so on, so overlapping one-shots avoid
		// sharing a source.
		currentSource++;
		if (currentSource == soundSources.Length) {
			currentSource=0;
		}
		soundSources [currentSource].PlayOneShot(soundsDic [soundName]);
	}

	void InsPlayLongSound(string soundName){
		
		currentLongSource++;
		if (currentLongSource == longSoundSources.Length) {
			currentLongSource=0;
		}
		longSoundSources [currentLongSource].PlayOneShot(soundsDic [soundName]);
	}
	
	public static void PlaySound(string soundName){

		if (Instance) {
			Instance.InsPlaySound (soundName);
		} else {
			Debug.Log ("MediaPlayer has no Instance!");
		}
		
	}

	void InsPlayBGM(string soundName){
		musicPlayer.clip = soundsDic [soundName];
		musicPlayer.Play ();
	}

	public static void PlayBGM(string soundName){
		if (Instance) {
			Instance.InsPlayBGM(soundName);
		} else {
			Debug.Log ("MediaPlayer has no Instance!");
		}		
	}

	public static void PlayLongSound(string soundName){
		if (Instance) {
			Instance.InsPlayLongSound (soundName);
		} else {
			Debug.Log ("MediaPlayer has no Instance!");
		}		
	}

	//Toggle call-------

	void InitSound(bool value){
		foreach (AudioSource source in soundSources) {
			source.enabled=value;
		}
		foreach (AudioSource source in longSoundSources) {
			source.enabled=value;
		}
		PlayerData.Instance.enableSound=value;
	}

	void InitBGM(bool value){
		musicPlayer.enabled=value;
		PlayerData.Instance.enableMusic=value;
	}

	/// <summary>
	/// Reads UIToggle.current, so it only works when invoked as a toggle's change callback.
	/// </summary>
	public void OnEnableSound(){
		foreach (AudioSource source in soundSources) {
			source.enabled=UIToggle.current.value;
		}
		foreach (AudioSource source in longSoundSources) {
			source.enabled=UIToggle.current.value;
		}
		PlayerData.Instance.enableSound=UIToggle.current.value;
	}
	
	public void OnEnableBGM(){
		musicPlayer.enabled=UIToggle.current.value;
		PlayerData.Instance.enableMusic=UIToggle.current.value;
	}
}
