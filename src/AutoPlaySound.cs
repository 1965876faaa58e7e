/*
 * On spawn, waits one frame and then plays the named sound after delay seconds; despawning resets
 * delay to zero.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;

public class AutoPlaySound : MonoBehaviour
{
	public string soundName;
	public float delay;
	
	IEnumerator OnSpawned()
	{
		yield return null;
		Invoke("Play", delay);
	}

	void Play()
	{
		MediaPlayer.PlaySound (soundName);
	}

	void OnDespawned()
	{
		delay = 0;
	}
}
