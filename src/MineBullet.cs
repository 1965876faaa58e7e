/*
 * A bullet that, one second after spawning, plays a sound and replaces itself at the same spot
 * with a pooled mine named by bulletName, carrying over its duration, damage and hit id.
 */
using UnityEngine;
using PathologicalGames;

public class MineBullet : SimpleBullet
{
	public float duration;
	public string bulletName;
	
	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		Invoke("Bomb", 1f);
	}
	
	protected override void OnDespawned()
	{
		base.OnDespawned();
		CancelInvoke("Bomb");
	}
	
	void Bomb()
	{
		MediaPlayer.PlayLongSound("electricArea");

		Transform tran=bulletPool.Spawn(bulletPool.prefabs[bulletName]);
		tran.position=this.tran.position;
		
		bulletPool.Despawn(this.tran);
		
		SimpleMine mine=tran.GetComponent<SimpleMine>();
		mine.duration = duration;
		mine.damage = damage;
		mine.hitId = hitId;
	}
}
