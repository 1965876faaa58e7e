/*
 * Base for timed shadow planes. Spawning places the plane at a random x at y -60 and schedules
 * Disappear after duration, which returns it to the Planes pool. Despawning removes it from
 * mainPlane's list and lowers its type's count.
 */
using UnityEngine;
using PathologicalGames;

public class ShadowPlane : MonoBehaviour
{
	protected SpawnPool
		pool
	{
		get
		{
			return PoolManager.Pools["Planes"];
		}
	}
	
	public PlaneShadow
		mainPlane;

	public int
		tpye;
		
	protected Transform
		tran;
		
	public float
		speed = 20;
		
	public float
		duration = 6;
	
	private void Awake()
	{
		tran = transform;
	}
	
	protected virtual void OnSpawned()
	{
		tran.position = new Vector3(Random.Range(-30, 30), -60, 0);
		Invoke("Disappear", duration);
	}
	
	private void Disappear()
	{
		pool.Despawn(tran);
	}
	
	protected virtual void OnDespawned()
	{
		CancelInvoke("Disappear");
		mainPlane.shadowList.Remove(tran);
		// tpye counts from 1, so type 1 decrements shadowCounts[0].
		mainPlane.shadowCounts[tpye-1]--;
	}
}
