using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour
{
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;
	
	IEnumerator Start()
	{		
		// The pool and the prefab's transform are read once, and every spawn reuses the prefab's
		// own position and rotation.
		SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
	 	ParticleSystem prefab = particleSystemPrefab;
		Vector3 prefabXform = particleSystemPrefab.transform.position;
		Quaternion prefabRot = particleSystemPrefab.transform.rotation;
		
		while (true)
		{
			yield return new WaitForSeconds(spawnInterval);

			// continuously spawn one shot emitters
			ParticleSystem emitter = particlesPool.Spawn(prefab, prefabXform, prefabRot);
			
			// Wait until the emitter is not alive anymore...
			while (emitter.IsAlive(true))
			{
				yield return new WaitForSeconds(3);
			}
			
			// Test: Another system that self stops with a holdoff before despawning
			ParticleSystem emitter2 = particlesPool.Spawn(prefab, prefabXform, prefabRot);
			particlesPool.Despawn(emitter2.transform, 2f);
			
			yield return new WaitForSeconds(2);
			
			// Test: Another that does not use Despawn directly
			particlesPool.Spawn(prefab, prefabXform, prefabRot);
		}
	}
}
