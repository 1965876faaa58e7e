/*
 * On spawn, waits one frame and then plays the particle system after delay seconds; despawning
 * stops it and resets delay to zero.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class AutoPlayParticles : MonoBehaviour
{
	public ParticleSystem ps;
	public float delay;
	
	IEnumerator OnSpawned()
	{
		yield return null;
		Invoke("Play", delay);
	}

	void Play()
	{
		ps.Play();
	}

	void OnDespawned()
	{
		delay = 0;
		ps.Stop();
	}
}
