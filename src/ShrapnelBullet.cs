/*
 * A bullet that, after a random delay, splits into five pooled bullets fanned 60 degrees apart,
 * each 1.5 times as fast with the same damage and hit id, and then despawns itself.
 */
using UnityEngine;
using PathologicalGames;

public class ShrapnelBullet : SimpleBullet
{
	public string bulletName;
	public float delayShrapnel;

	Transform bullet;
	SimpleBullet sb;
	
	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		// The integer Range excludes 16, so the delay is one of 1.0, 1.1, up to 1.5 seconds.
		delayShrapnel = Random.Range(10, 16) * 0.1f;
		Invoke("Shrapnel", delayShrapnel);
	}

	protected override void OnDespawned()
	{
		base.OnDespawned();
		CancelInvoke("Shrapnel");
	}

	void Shrapnel()
	{
		MediaPlayer.PlayLongSound("子母弹");
		
		for(int i=0;i<5;i++)
		{
			bullet=bulletPool.Spawn(bulletPool.prefabs[bulletName]);
			bullet.position=tran.position;
			// The offsets run -120, -60, 0, 60 and 120 degrees from this bullet's heading.
			bullet.eulerAngles=tran.eulerAngles+new Vector3(0f,0f,-120+i*60);

			sb=bullet.GetComponent<SimpleBullet>();
			sb.hitId=hitId;
			// This is set after hitId, whose setter also changes the sprite, so this sprite is the
			// one that stays.
			sb.sprite.SetSprite("子弹");
			sb.damage=damage;
			sb.speed=speed*1.5f;
		}

		bulletPool.Despawn(tran);
	}
}
