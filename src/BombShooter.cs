/*
 * Drops pooled bullets at random points inside rect, each turned to this shooter's angle with a
 * random speed, and re-invokes Shoot after every drop.
 */
using UnityEngine;

public class BombShooter : SimpleShooter
{
	public int
		num;
	
	public Rect
		rect;
	
	public bool
		randomBullet;
	
	private Transform
		bullet;
		
	public float
		maxSpeed = 120;
	
	public float
		minSpeed = 60;
	
	protected override void InitPara()
	{
		// A num of 4 gives 0.25 s between drops, and the float cast keeps 1/num from integer
		// division.
		waitTime = 1/(float)num;
	}
	
	protected override void Shoot()
	{
		bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
		bullet.position = new Vector3(Random.Range(rect.xMin, rect.xMax), Random.Range(rect.yMin, rect.yMax));
		bullet.eulerAngles = tran.eulerAngles;
		SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
		sb.damage = damage;
		sb.speed = Random.Range(minSpeed, maxSpeed);
		sb.hitId = randomBullet?Random.Range(22, 26):bulletId;
		
		Invoke("Shoot", waitTime);
	}
}
