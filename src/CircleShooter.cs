/*
 * Fires bursts of row rings, each ring holding num pooled bullets, with interval seconds between
 * rings, then waits waitTime and starts over. InitPara draws the ring count, pause, interval and
 * speed from ranges keyed on damageLevel. The coroutine halts mainPlane for the whole burst and
 * sets each bullet's deceleration so every ring follows one shared slowdown timeline.
 */
using UnityEngine;
using System.Collections;

public class CircleShooter : SimpleShooter
{
	public int
		num;
		
	public int
		row;
	
	private Transform
		bullet;
		
	private SimpleBullet
		sb;
		
	private int[] speeds = {48,60,78};
	private int[]
		valueA = { 2, 5, 3, 6, 3, 6, 3, 6, 3, 6 };
	private int[]
		valueB = { 3, 4, 3, 4, 3, 3, 3, 3, 2, 3 };
	
	protected override void Shoot()
	{
		StartCoroutine(ShootCoroutine());
	}
	
	protected override void InitPara()
	{
		base.InitPara();
		// damageLevel 1 to 5 maps to k = 0, 2, 4, 6, 8, so valueA[k] and valueA[k+1] bound the
		// draw; level 2 gives a row of 3 to 6.
		int k = GameControl.instance.damageLevel * 2 - 2;
		
		row = Random.Range(valueA[k], valueA[k + 1]+1);
		// Half-second steps: at level 2 the draw is 6, 7 or 8, giving 3, 3.5 or 4 s.
		waitTime = Random.Range(2 * valueB[k], 2 * valueB[k + 1]+1) * 0.5f;
		interval = Random.Range(2, 4) * 0.1f;
		
		speed = speeds[Random.Range(0,speeds.Length)];
	}
	
	IEnumerator ShootCoroutine()
	{
		mainPlane.StopMoving(interval*row);
		for (int j = 0; j < row; j++)
		{
			for (int i = 0; i < num; i++)
			{
				bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
				bullet.position = shootPoint.position;
				// Ring j is turned a further j*5 degrees so rings do not overlap exactly; num 12
				// spaces bullets 30 degrees apart.
				bullet.eulerAngles = new Vector3(0, 0, j*5+360f/num*i);
				sb = bullet.GetComponent<SimpleBullet>();
				sb.speed = speed*(1+speedAddition);
				sb.damage = damage*0.8f*(1+damageAddition);
				sb.hitId = 8;
				
				sb.acceleration.MaxSpeed = 100;
				sb.acceleration.a = -12;
				sb.acceleration.limitSpeed = 48;
				
				// Every ring starts decelerating 1 s after the burst begins. Early rings wait 1 -
				// j*interval; later ones start at once, with the speed they would already have
				// lost taken off, e.g. j=4 and interval 0.3 give 0.2 * -12 = -2.4.
				if(j*interval > 1)
				{
					sb.acceleration.delay = 0;
					sb.speed += (j*interval-1)*sb.acceleration.a;
				}
				else
				{
					sb.acceleration.delay = 1-j*interval;
				}
			}
			yield return new WaitForSeconds(interval);
		}
		
		yield return new WaitForSeconds(waitTime);
		
		Shoot();
	}
}
