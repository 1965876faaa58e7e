/*
 * Drives a laser object in cycles. Each cycle halts the main plane for 2.1 s, aims at the player
 * or at a random angle, shows the laser for 1.8 s, hides it, then waits 0.3 s plus waitTime and
 * repeats. InitPara sets damage and hit id on the laser once and hides both objects. Plane
 * combination types 2 and 7 force locked aim, and type 2 also fixes waitTime at 2.
 */
using System.Collections;
using UnityEngine;

public class LaserShooter : SimpleShooter
{
	public GameObject
		line;
	
	public GameObject
		laser;
		
	private SimpleLaser
		_sLaser;
	
	public bool
		lockTarget;
		
	/// <summary>
	/// Fetched on first use and cached, so InitPara and the coroutine share one lookup.
	/// </summary>
	private SimpleLaser sLaser
	{
		get
		{
			if(_sLaser == null)
			{
				_sLaser = laser.GetComponent<SimpleLaser>();
			}
			return _sLaser;
		}
	}
	
	protected override void Shoot()
	{
		StartCoroutine(ShootCoroutine());
	}
	
	private int[]
		valueB = { 3, 3, 2, 3, 2, 3, 2, 3, 2, 3 };
	
	protected override void InitPara()
	{
		base.InitPara();
		lockTarget = Random.Range(0,2)==0;
		int k = GameControl.instance.damageLevel * 2 - 2;
		
		// Level 1 can only draw 6, always giving 3 s; level 2 draws 4 to 6, giving 2, 2.5 or 3 s.
		waitTime = Random.Range(2 * valueB[k], 2 * valueB[k + 1]+1) * 0.5f;
		sLaser.damage = damage*(1+damageAddition);
		sLaser.hitId = 6;
		
		laser.SetActive(false);
		line.SetActive(false);
		
		if(mainPlane.planeData != null)
		{
			if(mainPlane.planeData.combination.type == 2)	
			{
				lockTarget = true;
				waitTime = 2;
			}
			else if(mainPlane.planeData.combination.type == 7)
			{
				lockTarget = true;
			}
		}
	}
	
	IEnumerator ShootCoroutine()
	{
		mainPlane.StopMoving(2.1f);
		if(lockTarget){
			LookAtPlayer();
		}
		else
		{
			float angle =Random.Range(GetAngle(new Vector3(-30,-50)),GetAngle(new Vector3(30,-50))+360);
			tran.eulerAngles = new Vector3(0,0,angle);
		}
		sLaser.AnimateOn();
		// The 1.8 s on plus the 0.3 s after AnimateOff add up to the 2.1 s the plane is stopped
		// for.
		yield return new WaitForSeconds(1.8f);
		sLaser.AnimateOff();
		yield return new WaitForSeconds(0.3f+waitTime);
		
		Shoot();
	}
}
