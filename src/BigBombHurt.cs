/*
 * A pooled area effect that damages each Health found within radius every half second, starting at
 * spawn, then despawns itself to the Bullets pool after 3 seconds.
 */
using UnityEngine;
using PathologicalGames;

public class BigBombHurt : MonoBehaviour
{
	private Transform tran;

	private float radius=40;

	/// <summary>
	/// Only the first 10 overlapping colliders are read each tick, so any beyond that go undamaged
	/// on that tick.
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
		// The damage is fixed once per spawn; for example, a bombDamage of 9000 gives (9000 -
		// 3000) / 6 = 1000 per tick.
		damage = (GameControl.instance.player.GetComponent<Player> ().bombDamage - 3000) / 6f;

		Invoke("Disappear",3);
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
