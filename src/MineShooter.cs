/*
 * Lays num mines per cycle, spaced interval seconds apart, then waits waitTime and repeats. Each
 * mine is aimed at the player or within 30 degrees either side of GetAngle for (0, -50), and gets
 * duration, damage, speed and hit id on its MineBullet. InitPara draws these from
 * damageLevel-keyed ranges.
 */
using System.Collections;
using UnityEngine;

public class MineShooter : SimpleShooter
{
	public bool
		lockTarget;
	public int
		num;
	public float
		duration;
	
	private Transform
		bullet;
		
	private MineBullet
		mb;
	
	private int[]
		valueA = { 2, 2, 2, 3, 2, 3, 2, 3, 2, 3 };
	private int[]
		valueB = { 2, 2, 2, 3, 2, 2, 2, 2, 2, 2 };
	
	protected override void Shoot()
	{
		StartCoroutine(ShootCoroutine());
	}
	
	protected override void InitPara()
	{
		base.InitPara();
		// Random.Range(0,2) is 0 or 1, so aim locks about half the time.
		lockTarget = Random.Range(0,2) == 1;
		int k = GameControl.instance.damageLevel * 2 - 2;
		
		num = Random.Range(valueA[k], valueA[k + 1] + 1);
		// Level 2 draws 4 to 6 half-steps: 2, 2.5 or 3 s.
		waitTime = Random.Range(2 * valueB[k], 2 * valueB[k + 1]+1) * 0.5f;
		duration = 1.5f;
		
		// The int Range(0,3) gives 0 to 2, so speed is 36, 60 or 84 before speedAddition.
		speed = Random.Range(0,3)*24 + 36;
		
		// Combination type 8 overrides the drawn count with exactly 3 mines.
		if(mainPlane.planeData != null && mainPlane.planeData.combination.type == 8)
		{
			num = 3;
		}
	}
	
	IEnumerator ShootCoroutine()
	{
		for (int i = 0; i < num; i++)
		{
			if(lockTarget)
			{
				LookAtPlayer();
			}
			else
			{
				// The int Range gives -30 to 29 degrees of spread.
				float angle = GetAngle(new Vector3(0, -50)) + Random.Range(-30, 30);
				tran.eulerAngles = new Vector3(0, 0, angle);
			}
			
			bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
			
			bullet.position = shootPoint.position;
			bullet.eulerAngles = shootPoint.eulerAngles;
			mb = bullet.GetComponent<MineBullet>();
			mb.duration = duration;
			mb.damage = damage*(1+damageAddition);
			mb.speed = speed*(1+speedAddition);
			mb.hitId = 9;
			yield return new WaitForSeconds(interval);
		}
		yield return new WaitForSeconds(waitTime);
		
		Shoot();
	}
}
