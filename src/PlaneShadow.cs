/*
 * Drives a player plane that fires through two SimpleShooters and summons shadow planes from the
 * Planes pool. Outside Main, it only starts the main shooter. In Main, OnSpawned turns genius
 * values into a hit trigger, a spawn chance, per-colour caps and bomb settings, and subscribes
 * hit, battery and hurt handlers that OnDespawned removes. Counted hits and battery kills feed
 * SpawnedShadow, which rolls for a spawn, picks a colour by weight and respects the caps tracked
 * in shadowCounts. Every spawned shadow is kept in shadowList so OnDespawned can return the ones
 * still spawned.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
public class PlaneShadow: Player {
	public SimpleShooter shooter;
	public SimpleShooter fShooter;

	public List<Transform> shadowList = new List<Transform>();
	/// <summary>
	/// Per-colour counts, incremented by SpawnedShadow and checked against the limits. The field is
	/// public.
	/// </summary>
	public int[] shadowCounts = new int[4];
	/// <summary>
	/// Indexed by the argument to SpawnPlane. Indexes 0–2 are chosen by SpawnedShadow, and index 3
	/// is used only by the genius[11] spawn.
	/// </summary>
	private string[] shadowNames = new string[]{ "ShadowGreen", "ShadowBlue", "ShadowRed", "ShadowBlack" };

	private int hitCount;
	/// <summary>
	/// Hits needed before a spawn roll. pSpawned is the chance that roll succeeds.
	/// </summary>
	private int hitCountTrigger = 15;
	private float pSpawned = 0.5f;
	private float pGreen;
	private float pBlue;
	private float pRed;
	private int limitGreen = 2;
	private int limitBlue = 1;
	private int limitRed = 2;
	private float[] damages = new float[]{14, 16, 18, 20, 22};
	private float[] damages1Delta = new float[]{0.8f, 1.2f, 1.8f, 2.4f, 2.8f};
	private float[] fdamages = new float[]{0, 0, 0, 2, 5};
	private float[] fdamagesDelta = new float[]{0, 0, 0, 2.6f, 3};
	private string[] spriteNames = new string[]{"未来-花翼1J", "未来-花翼1J", "未来-花翼2J", "未来-花翼2J", "未来-花翼3J"};
	private string[] wingNames = new string[]{"WingFlower1", "WingFlower1", "WingFlower2", "WingFlower2", "WingFlower3"};

	private int trigger;
	private Transform wing;
	private SpawnPool pool{
		get{ return PoolManager.Pools["Planes"];}
	}
	protected override void OnSpawned(){
		base.OnSpawned();
		if (!Application.loadedLevelName.Equals("Main")) {
			shooter.speed = 100;
			shooter.countHit = true;
			shooter.StartShoot();
			return;
		}
		hitCount = 0;
		GameControl.instance.onHitCountChange += OnHitCountChange;
		if(Player.genius[1]>0){
			// genius[1] raises the trigger to 20 hits but also raises the chance: genius[1]=2
			// gives 0.7.
			hitCountTrigger = 20;
			pSpawned = 0.5f + 0.1f*Player.genius[1];
		}
		shooter.waitTime = 1f / (9f + 0.6f*Player.genius[2]);		
		if(Player.genius[5]>0){
			bombCount = 2;
			bombDamage = 15000+Player.genius[5]*1000;
		}
		// Limits are reset before the genius[9] bonuses are added, so respawning from the pool
		// does not stack them. genius[9] values 1 through 5 give green 3, blue 2, green 4, red 3
		// and green 5.
		limitGreen = 2;
		limitBlue = 1;
		limitRed = 2;
		if(Player.genius[9]>0) limitGreen++;
		if(Player.genius[9]>1) limitBlue++;
		if(Player.genius[9]>2) limitGreen++;
		if(Player.genius[9]>3) limitRed++;
		if(Player.genius[9]>4) limitGreen++;

		if(Player.genius[11]>0){
			// The black shadow is spawned directly, outside the counts and limits.
			SpawnPlane(3);
		}

		if(Player.genius[12]>0){
			GameControl.instance.onDestoryBattery += OnGenius12;
		}

		if(Player.genius[8]>0){
			hp.onHurt += HandleonHurt;
		}
		shooter.speed = 100;
		shooter.countHit = true;
	}

	private void HandleonHurt (Health hp)
	{
		// The chance is 0.2 per genius[8] point, which is certain from 5 points. This red shadow
		// gets 600 damage and is not counted in shadowCounts.
		if(Random.Range(0f, 1f)<0.2f*Player.genius[8]){
			Transform shadow = SpawnPlane(2);
			shadow.GetComponent<ShadowRed>().damage = 600f;
		}
	}

	public override void Init ()
	{
		base.Init ();
		sprite.SetSprite(spriteNames[Player.level-1]);
		sprite.MakePixelPerfect ();
		if (wing) {
			PoolManager.Pools["FX"].Despawn(wing);
		}
		wing = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[wingNames[Player.level-1]]);
		wing.parent = tran;
		wing.localPosition = Vector3.zero;
		Invoke ("InitShooters", 0.5f);
	}

	private void OnGenius12(int data){
		SpawnedShadow(pSpawned);
	}

	private void InitShooters(){	
		if (rushing) {
			return;
		}
		// At level 2 with genius[0]=3, damage = 16 + 1.2*3 = 19.6.
		shooter.damage = damages[Player.level - 1]+damages1Delta[Player.level-1]*Player.genius[0];
		shooter.StartShootNow ();		
		pGreen = 0.4f;
		// Colour weights for SpawnedShadow. Level 1 allows only green, level 2 adds blue, and
		// level 3 and above add red.
		pBlue = Player.level>1?0.3f:0;
		pRed = Player.level>2?0.3f:0;
		if (Player.level > 3) {
			fShooter.damage = fdamages[Player.level - 1] + Player.genius [0]*fdamagesDelta[Player.level-1];
			fShooter.speed = shooter.speed;
			fShooter.StartShootNow ();
		} else {
			fShooter.StopShoot();
		}
		trigger = 0;	
		// Cancelled first so repeated InitShooters calls do not stack sound loops.
		CancelInvoke ("PlaySound");
		InvokeRepeating ("PlaySound", 0, 0.4f);
	}

	private void PlaySound(){
		if(Player.level==5){
			MediaPlayer.PlaySound ("花翼子弹33");
		}else{
			MediaPlayer.PlaySound ("花翼子弹1");
			if(Player.level>=3){
				// At levels 3 and 4 the second sound plays on one tick in three, which is every
				// 1.2 given the 0.4 repeat.
				trigger = trigger%3;
				if(trigger==0){
					MediaPlayer.PlaySound ("花翼子弹2");
				}
				trigger++;
			}
		}
	}

	private void OnHitCountChange(int data){
		hitCount++;
		if(hitCount >= hitCountTrigger){
			hitCount = 0;
			SpawnedShadow(pSpawned);
		}
	}

	private void SpawnedShadow(float pSpawned){
		bool ps = Random.Range(0f,1f)<pSpawned;
		if(!ps){
			return;
		}
		// The weights stay 0 until InitShooters first runs, so triggers before then end here.
		if(pGreen+pBlue+pRed==0){
			return;
		}
		int index = -1;
		// Weighted pick: at level 3 the weights are 0.4, 0.3 and 0.3, so p=0.55 selects blue. If
		// the chosen colour is at its limit, the call ends without trying another.
		float p = Random.Range(0, pGreen+pBlue+pRed);		
		if(p<pGreen){
			index = 0;
			if(shadowCounts[0]>=limitGreen){
				return;
			}
			shadowCounts[0]++;
		}else if(p<pGreen+pBlue){
			index = 1;
			if(shadowCounts[1]>=limitBlue){
				return;
			}
			shadowCounts[1]++;
		}else if(p<pGreen+pBlue+pRed){
			index = 2;
			if(shadowCounts[2]>=limitRed){
				return;
			}
			shadowCounts[2]++;
		}
		if(index!=-1){
			SpawnPlane(index);
		}
	}

	private Transform SpawnPlane(int index){
		Transform shadow = pool.Spawn (pool.prefabs[shadowNames[index]]);
		ShadowPlane shadowP = shadow.GetComponent<ShadowPlane> ();
		shadowP.mainPlane = this;
		shadowList.Add (shadow);
		return shadow;
	}

	protected override void OnDespawned(){
		base.OnDespawned();
		CancelInvoke("PlaySound");
		CancelInvoke ("InitShooters");
		if (!Application.loadedLevelName.Equals("Main")) {
			return;
		}
		GameControl.instance.onHitCountChange -= OnHitCountChange;
		GameControl.instance.onDestoryBattery -= OnGenius12;
		hp.onHurt -= HandleonHurt;
		// Entries may no longer be spawned, so each one is checked before Despawn.
		for (int i=shadowList.Count-1; i>=0; i--) {
			if(pool.IsSpawned(shadowList[i])){
				pool.Despawn (shadowList [i]);
			}
		}
	}
	
	public override void StopAttack(float duration){
		shooter.StopShoot();
		fShooter.StopShoot();
		CancelInvoke("PlaySound");
		CancelInvoke ("ReAttack");
		Invoke ("ReAttack", duration);
	}
	
	public override void ReAttack(){
		InitShooters ();
	}
}
