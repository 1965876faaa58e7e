/*
 * Returns its object to the named pool delay seconds after each spawn; despawning earlier cancels
 * that pending return.
 */
using UnityEngine;
using PathologicalGames;

public class AutoDespawned : MonoBehaviour
{
	public float delay=0;
	public string poolName = "Bullets";

	void OnSpawned()
	{
		Invoke("Disappear", delay);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Disappear");
	}
	
	void Disappear()
	{
		PoolManager.Pools[poolName].Despawn(transform);
	}
}
