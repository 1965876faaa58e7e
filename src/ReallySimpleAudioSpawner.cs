/*
 * Every spawnInterval seconds, spawns an audio source from this object's SpawnPool at its position
 * and rotation, with a random pitch from 0.7 to 1.4.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour
{
	public AudioSource prefab;
	public float spawnInterval = 2f;
	
	SpawnPool pool;
	
	void Start()
	{		
		// A SpawnPool component must sit on this same object; Spawner uses it from its first step.
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());
	}
	
	IEnumerator Spawner()
	{
		while (true)
		{
			AudioSource source = pool.Spawn(prefab, transform.position, transform.rotation);
			source.pitch = Random.Range(0.7f, 1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
