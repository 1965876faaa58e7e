using UnityEngine;
using PathologicalGames;

/// <summary>
/// The galaxy heart of mode 1 (layer 12, a child of the Mode1Controller prefab). It has no Health:
/// the player's bullets, lasers, stars and knives call GetHurt, and at zero hp its controller goes
/// back to the Items pool.
/// </summary>
public class HeartOfGalaxy : MonoBehaviour
{
	public float maxHP = 30000;
	/// <summary>
	/// FX pool prefab shown where a hit lands; empty for none.
	/// </summary>
	public string hitFXName = string.Empty;

	private float hp;

	void OnSpawned()
	{
		hp = maxHP;
	}

	public void GetHurt(float damage, Vector3 position)
	{
		if (hp <= 0)
			return;
		hp -= damage;
		if (hitFXName.Length > 0)
		{
			Transform fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[hitFXName]);
			fx.position = position;
		}
		if (hp <= 0)
		{
			PoolManager.Pools["Items"].Despawn(transform.parent);
		}
	}
}
