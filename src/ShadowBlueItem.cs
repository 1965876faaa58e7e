/*
 * Cut-down ShadowBlue spawn: starts at a random x with y -60, traces the player and disappears
 * after duration, with no genius lifetime, heal or shield; its empty OnDespawned skips the base
 * cleanup.
 */
using UnityEngine;
using PathologicalGames;

public class ShadowBlueItem : ShadowBlue
{
	protected override void OnSpawned()
	{
		tran.position = new Vector3(Random.Range(-30, 30), -60, 0);
		state = State.Trace;
		bulletPool = PoolManager.Pools["Bullets"];
		target = GameControl.instance.player.transform;
		Invoke("Disappear", duration);
	}
	
	protected override void OnDespawned()
	{
	}
}
