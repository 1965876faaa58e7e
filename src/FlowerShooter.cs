/*
 * Shoots one pooled bullet per call from a random spot within 4 units of this shooter, copies its
 * stats, picks the sprite by player level, then re-invokes Shoot after waitTime.
 */
using UnityEngine;

public class FlowerShooter : SimpleShooter
{
	private int
		level;
		
	private static string[]
		bulletSprite = new string[]{"flowerWingBullet-1","flowerWingBullet-1","flowerWingBullet-1","flowerWingBullet-2","flowerWingBullet-1","flowerWingBullet-3","flowerWingBullet-2","flowerWingBullet-3","flowerWingBullet-2","flowerWingBullet-3"};
	
	private int
		which;
	
	protected override void InitPara()
	{
		base.InitPara();
		// Falls back to level 5 when there is no GameControl instance.
		level = GameControl.instance?GameControl.instance.playerLevel:5;
	}
	
	protected override void Shoot()
	{
		// which is 1 or 2, so bulletSprite[level*2-which] reads one of the two entries for that
		// level; level 3 reads index 5 or 4, and level 1 reads 1 or 0.
		which = Random.Range(1,3);
		
		Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
		bullet.position = tran.position + new Vector3(Random.Range(-4f,4f),Random.Range(-4f,4f));
		bullet.eulerAngles = tran.eulerAngles;
		bullet.localScale = new Vector3(scale,scale,1);
		SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
		sb.damage = damage;
		sb.speed = speed;
		sb.countHit = countHit;
		sb.hitFXName = hitFXName;
		
		// Bullet id 14 uses one fixed sprite at every level.
		if(bulletId == 14)
		{
			sb.sprite.SetSprite("flowerAssistantPB-1");
		}
		else
		{
			sb.sprite.SetSprite(bulletSprite[level*2-which]);
		}
		
		Invoke("Shoot", waitTime);
	}
}
