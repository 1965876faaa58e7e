/*
 * Shoots one pooled bullet per call, chosen by player level, or sometimes superBullet with odds
 * that grow with genius slot 6. Each shot turns the aim by a random few degrees, and the cached
 * angle is restored right after spawning.
 */
using UnityEngine;

public class GhostShooter : SimpleShooter
{
	private string[]
		bulletNames = { "GhostBullet1", "GhostBullet2", "GhostBullet3", "GhostBullet3", "GhostBullet3" };
		
	private string
		normalBullet;
	public string
		superBullet;
	
	private float
		chance;
	
	private int
		genius;
	
	protected override void InitPara()
	{
		base.InitPara();
		genius = PlayerData.Instance.GetUseGenius(6);
		int level = GameControl.instance ? GameControl.instance.playerLevel : 5;
		// Levels 1 to 5 map to indexes 0 to 4, and levels 3 to 5 share GhostBullet3.
		normalBullet = bulletNames[level - 1];
		bulletName = normalBullet;
		cachedAngles = tran.eulerAngles;
	}
	
	private Vector3 cachedAngles;
	
	protected override void Shoot()
	{
		if(genius > 0)
		{
			chance = Random.Range(0f,1f);
			// The odds are genius*0.7 percent, so genius 10 gives a 0.07 chance.
			bulletName = chance < genius*0.007f?superBullet:normalBullet;
		}
		// With int arguments, Random.Range gives -10 to 9 degrees.
		tran.eulerAngles = cachedAngles + new Vector3(0, 0, Random.Range(-10, 10));
		Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
		bullet.position = tran.position;
		// A super bullet spawns unrotated. With genius 0, chance is never rolled and stays 0, so 0
		// < 0 fails and normal bullets keep the jittered angle.
		bullet.eulerAngles = chance < genius*0.007f?Vector3.zero:tran.eulerAngles;
		bullet.localScale = new Vector3(scale,scale,1);
		SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
		sb.damage = damage;
		sb.speed = speed;
		sb.countHit = countHit;
		sb.hitFXName = hitFXName;
		
		Invoke("Shoot", waitTime);
		
		tran.eulerAngles = cachedAngles;
	}
}
