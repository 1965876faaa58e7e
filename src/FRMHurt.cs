/*
 * Area damage that hits every Health in radius for a fixed 4000 every half second, starting at
 * spawn, then despawns itself to the Bullets pool after 2 seconds.
 */
using UnityEngine;
using PathologicalGames;

public class FRMHurt : MonoBehaviour
{
	private Transform tran;
	
	private float radius=40;
	
	/// <summary>
	/// Only the first 10 overlapping colliders found each tick take damage.
	/// </summary>
	private Collider2D[] hits =new Collider2D[10];
	private int hitCount;
	
	private LayerMask mask;
	private Health hp;
	
	private float damage;

	void OnSpawned()
	{
		tran = transform;
		
		mask = 11264; 
		damage=4000;

		Invoke("Disappear",2);
		InvokeRepeating("OnHit", 0f, 0.5f);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Disappear");
		CancelInvoke("OnHit");
	}
	
	void Disappear()
	{
		PoolManager.Pools["Bullets"].Despawn(tran);
	}
	
	void OnHit()
	{
		hitCount = Physics2D.OverlapCircleNonAlloc(tran.position, radius, hits, mask.value);
		for (int i = 0; i < hitCount; i++)
		{
			hp = hits[i].GetComponent<Health>();
			if (hp)
			{
				hp.GetDamage((damage));
			}
		}
	}
}
