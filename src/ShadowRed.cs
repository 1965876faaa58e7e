/*
 * Shadow plane with its own health that flies at the first enemy in GameControl's list. It
 * despawns when it comes within radius, when it dies, or when its target is no longer spawned.
 * Every despawn leaves a Star1 bullet carrying its damage.
 */
using UnityEngine;
using PathologicalGames;

public class ShadowRed : ShadowPlane
{
	private Transform
		target;
	
	public Health
		hp;
		
	public float
		radius;
		
	public float
		damage = 144;
		
	private float[] damagesDelta = {0,0,138.2f,172.8f,207.3f};
		
	private float
		hpValue = 500;
	
	protected override void OnSpawned()
	{
		collider2D.enabled = true;
		// base.OnSpawned is not called, so no Disappear timer runs for this plane.
		tran.position = new Vector3(Random.Range(-30, 30), -60, 0);
		target = GameControl.instance.enemyList.Count > 0?GameControl.instance.enemyList[0].transform:null;
		// Genius slot 7 at 3 gives 800 hp.
		hpValue = 500 + PlayerData.Instance.GetUseGenius(7)*100;
		hp.maxHP = hpValue;
		hp.FullHP();
		hp.onDead += OnDead;
		
		// The base of 345.6 replaces the field's 144; level 3 with genius 2 gives 345.6 + 2*138.2
		// = 622.
		damage = 345.6f + damagesDelta[GameControl.instance.playerLevel-1]*PlayerData.Instance.GetUseGenius(3);
	}
	
	void OnDead (Health hp)
	{
		pool.Despawn(tran);
	}
	
	private void Update()
	{
		// Once the target is no longer spawned in the Planes pool, this plane despawns too, which
		// still leaves its star.
		if(!pool.IsSpawned(target))
		{
			pool.Despawn(tran);
			return;
		}
		if(Vector2.Distance(tran.position,target.position) > radius)
		{
			tran.position = Vector2.MoveTowards(tran.position, target.position, speed*Time.deltaTime);
		}
		else
		{
			pool.Despawn(tran);
		}
	}
	
	protected override void OnDespawned()
	{
		base.OnDespawned();
		hp.onDead -= OnDead;
		
		Transform bullet = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["Star1"]);
		bullet.position = tran.position;
		SimpleStar star = bullet.GetComponent<SimpleStar>();
		star.damage = damage;
	}
}
