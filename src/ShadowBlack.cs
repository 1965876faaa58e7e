/*
 * Shadow plane that follows the main plane until within radius 6. From 1 s after spawn it fires a
 * MissileBlack from every shoot point three times a second, each aimed at an enemy from
 * GameControl and dealing 25 damage.
 */
using UnityEngine;
using PathologicalGames;

public class ShadowBlack : ShadowPlane
{
	private Transform
		target
	{
		get
		{
			return mainPlane.transform;
		}
	}

	public Transform[]
		shootPoint;
	
	private float
		damage;
	private float
		waitTime;
	
	private float
		radius = 6;

	private SpawnPool
		bulletPool;

	/// <summary>
	/// Replaces the base spawn without calling it, so it sets its own start position and schedules
	/// no Disappear.
	/// </summary>
	protected override void OnSpawned()
	{
		bulletPool = PoolManager.Pools["Bullets"];
		
		tran.position = new Vector3(Random.Range(-30, 30), -60, 0);
		damage = 25;
		waitTime = 0.33333334f;
		
		// Repeats every 1/3 s after a 1 s delay until OnDespawned cancels it.
		InvokeRepeating("SpawnMissile", 1, waitTime);
	}

	protected override void OnDespawned()
	{
		base.OnDespawned();
		CancelInvoke("SpawnMissile");
	}
	
	void SpawnMissile()
	{
		for (int i = 0; i < shootPoint.Length; i++)
		{
			Transform bullet = bulletPool.Spawn(bulletPool.prefabs["MissileBlack"]);
			bullet.position = shootPoint[i].position;				
			bullet.eulerAngles = shootPoint[i].eulerAngles;
			Debug.Log(bullet.eulerAngles);
			SimpleMissile sb = bullet.GetComponent<SimpleMissile>();
			
			sb.target = GameControl.instance.GetTargetEnermy();
			sb.bullet.damage = damage;
		}
	}
	
	private void Update()
	{
		// Moves at speed units per second toward the main plane while farther than radius, and
		// holds still once inside.
		if(Vector2.Distance(tran.position,target.position) > radius)
		{
			tran.position = Vector2.MoveTowards(tran.position, target.position, speed*Time.deltaTime);
		}
	}
}
