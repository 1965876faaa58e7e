/*
 * Registers a callback that logs the pool's name once the Audio pool is created.
 */
using UnityEngine;
using PathologicalGames;

public class OnCreatedDelegateExample : MonoBehaviour
{
	void Awake()
	{
		PoolManager.Pools.AddOnCreatedDelegate("Audio", RunMe);
	}
	
	public void RunMe(SpawnPool pool)
	{
		Debug.Log("Delegate ran for pool " + pool.poolName);
	}
}
