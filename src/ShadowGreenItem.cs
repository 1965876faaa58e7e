/*
 * Fixed-stat variant: moves to a random height while one shooter fires 7 damage every 0.2 s;
 * despawn only cancels Disappear and skips the base list and count bookkeeping.
 */
using UnityEngine;

public class ShadowGreenItem : ShadowPlane
{
	public SimpleShooter
		shooter;
	
	private Vector3
		target;
	
	protected override void OnSpawned()
	{
		base.OnSpawned();
		target = new Vector3(tran.position.x, Random.Range(-44, -19));
		shooter.damage = 7;
		shooter.waitTime = 0.2f;
		shooter.StartShoot();
	}
	
	protected override void OnDespawned ()
	{
		CancelInvoke("Disappear");
	}
	
	private void Update()
	{
		if(tran.position != target)
		{
			tran.position = Vector2.MoveTowards(tran.position, target, speed*Time.deltaTime);
		}
	}
}
