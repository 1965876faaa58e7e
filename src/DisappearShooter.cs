/*
 * Fires num volleys toward the player, each a row of bullets spaced 5 units apart across
 * shootPoint, then waits waitTime and restarts. InitPara draws volley count, row width, pauses and
 * speed from damageLevel-keyed ranges, and flips a coin for lockTarget. Without lockTarget, each
 * volley turns this shooter randomly within areaAngle/2 either side of the angle cached after the
 * initial aim.
 */
using UnityEngine;
using System.Collections;

public class DisappearShooter : SimpleShooter
{
	public bool
		lockTarget;
	
	public int
		num;
		
	public int
		row;
	
	private Vector3
		cachedAngle;
	
	private Transform
		bullet;
		
	private SimpleBullet
		sb;
	
	private int[]
		valueA = { 2, 2, 3, 3, 3, 4, 3, 4, 3, 4 };
	private int[]
		valueB = { 3, 3, 3, 3, 2, 3, 2, 3, 2, 3 };
	private int[]
		valueC = { 3, 4, 3, 4, 3, 4, 3, 5,3, 5};
	
	private float[]
		speeds = {24,48};
	
	private float
		areaAngle = 15;
	
	protected override void InitPara()
	{
		base.InitPara();
		lockTarget = Random.Range(0,2)==0;
		int k = GameControl.instance.damageLevel * 2 - 2;

		// Uses the same pair lookup as the other shooters, k = damageLevel*2-2; at level 3 num is
		// 3 or 4.
		num = Random.Range(valueA[k], valueA[k + 1] + 1);
		waitTime = Random.Range(2 * valueB[k], 2 * valueB[k + 1]+1) * 0.5f;
		row = Random.Range(valueC[k], valueC[k + 1]+1);
		// The int Random.Range(1, 3) returns 1 or 2, giving 0.3 or 0.6 s between volleys.
		interval = Random.Range(1, 3) * 0.3f;
		
		speed = speeds[Random.Range(0,speeds.Length)];
	}

	protected override void Shoot()
	{
		StartCoroutine(ShootCoroutine());
	}

	IEnumerator ShootCoroutine()
	{
		LookAtPlayer();
		cachedAngle = tran.eulerAngles;
		
		for (int j = 0; j < num; j++)
		{
			if(!lockTarget)
			{
				float targetAngle = cachedAngle.z + Random.Range(-areaAngle/2,areaAngle/2);
				tran.eulerAngles = new Vector3(0,0,targetAngle);
			}
			
			for (int i = 0; i < row; i++)
			{
				bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
				// Parenting to shootPoint makes the local offset follow its rotation. Moving the
				// bullet to the pool afterwards keeps its world position but stops it following
				// the shooter. A row of 3 gives offsets -5, 0 and 5.
				bullet.parent = shootPoint;
				bullet.localPosition = new Vector3(i*5-5*(row-1)/2.0f,0,0);
				bullet.eulerAngles = shootPoint.eulerAngles;
				bullet.parent = bulletPool.transform;
				sb = bullet.GetComponent<SimpleBullet>();
				sb.damage = damage*(1+damageAddition);
				sb.speed = speed*(1+speedAddition);
				sb.hitId = 5;
			}
			yield return new WaitForSeconds(interval);
		}
		
		yield return new WaitForSeconds(waitTime);

		Shoot();
	}
}
