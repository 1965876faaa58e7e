using UnityEngine;
using PathologicalGames;
using System.Collections;

/// <summary>
/// The star wing's energy bomb: one blast of damage on every enemy plane, battery and meteorite
/// within radius, then back to the Bullets pool after duration.
/// </summary>
public class EnergyBomb : MonoBehaviour
{
	public float damage;
	public float radius = 40;
	public float duration = 1;

	private Collider2D[] hits = new Collider2D[50];

	IEnumerator OnSpawned()
	{
		// Wait one frame: the spawner sets position and damage after Spawn returns.
		yield return null;
		// Layers 10 (planes), 11 (batteries and meteorites) and 13 (a storm rock that others can hit).
		int count = Physics2D.OverlapCircleNonAlloc(transform.position, radius, hits, 1 << 10 | 1 << 11 | 1 << 13);
		for (int i = 0; i < count; i++)
		{
			Health hp = hits[i].GetComponent<Health>();
			if (hp)
			{
				hp.GetDamage(damage);
			}
		}
		Invoke("Disappear", duration);
	}

	void OnDespawned()
	{
		CancelInvoke("Disappear");
	}

	void Disappear()
	{
		PoolManager.Pools["Bullets"].Despawn(transform);
	}
}
