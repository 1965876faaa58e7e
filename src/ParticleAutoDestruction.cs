using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour
{
	//This script destrois parent GameObject when all of its ParticleSystem components are stopped

	private ParticleSystem[] particleSystems;

	void Start ()
	{
		//initializing array
		particleSystems = GetComponentsInChildren<ParticleSystem>();
	}

	//Checking components
	void Update ()
	{
		bool isStopped=true;
	
		// Systems are collected once in Start, and an object with none is destroyed on its first
		// Update.
		foreach (ParticleSystem p in particleSystems)
		{
		   if (!p.isStopped) {isStopped = false;}
		}

		if (isStopped)
		{
		   Destroy(gameObject);
		}

	}
}
