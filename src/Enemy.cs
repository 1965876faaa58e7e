/*
 * Gives a pooled enemy plane its health, score, guns and death behaviour. On spawn it registers
 * with GameControl, sets its HP and score, and a frame later spawns one pooled shooter per gun
 * slot. The kind of each shooter comes from planeData, the mode 3 caps, a queued list or a random
 * group. Damage thresholds add burning effects as HP falls. On despawn it clears its shooters and
 * effects and, in the "Main" scene, plays explosions, drops items and adds its score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class Enemy : MonoBehaviour
{
	public SimpleAI ai;
	public Health hp;
	public int score;
	public int type;
	public int subType; //subType for type 4
	public int enableBatteryCount;
	public Rect[] areas;
	public Transform[] batterys;
	/// <summary>
	/// Live shooters owned by this plane; the plane despawns through LostShooter once this list is
	/// empty.
	/// </summary>
	private List<Transform> shooters = new List<Transform>();
	/// <summary>
	/// Candidate shooter kinds for mode 3, as indexes into shooterNames.
	/// </summary>
	private List<int> shooterIndexes = new List<int>(); 
	private List<Transform> fxList = new List<Transform>();
	/// <summary>
	/// Health fraction after the previous hit, so HandleonHurt fires each threshold only when a hit
	/// crosses it; reset to 1 on spawn.
	/// </summary>
	private float lastAmount = 1f;
	private string[] shooterNames = new string[] {"OneShooter","ShotShooter","MultiShooter","ScatterShooter","PointShooter","DisappearShooter","LaserShooter","ShrapnelShooter","CircleShooter","MineShooter","RegularShooter","PartitionShooter","ShapeShooter","TaiJiShooter"};
    /// <summary>
    /// Three dash-separated groups of shooterNames indexes; GetIndexByType picks one entry at
    /// random from the chosen group.
    /// </summary>
    private string[] shooterTypes = new string[] { "0-2-3-11-12", "4-5-6-9", "7-8-10-1-13" };
	public GameControl.PlaneData planeData;
    /// <summary>
    /// Pairs of minimum and maximum gun counts for type 4, one pair per damageLevel.
    /// </summary>
    private int[] type4Lengths = new int[] { 4, 4, 4, 5, 5, 5, 5, 5, 5, 6 };

    private SpawnPool shooterPool
    {
        get { return PathologicalGames.PoolManager.Pools["Shooters"]; }
    }

    private int[] batteryTypeCount
    {
        get { return GameControl.instance.batteryTypeCount; }
    }

    /// <summary>
    /// In "Main" with enableItems[4] set, the background is sped up and delayToDo decides half a
    /// second later whether this plane survives.
    /// </summary>
    void OnSpawned()
	{
        if (Application.loadedLevelName.Equals("Main"))
        {
            GameControl.instance.enemyList.Add(gameObject);
        }
		SetHP();
		// These handlers are added on every spawn and removed in OnDespawned.
		hp.onDead += OnDead;
		hp.onHurt += HandleonHurt;
        if (Application.loadedLevelName.Equals("Main") && GameControl.instance.enableItems[4])
        {
            GameControl.instance.mbg.SetSpeed(2f);
            StartCoroutine(this.delayToDo());
        }
        StartCoroutine(this.delayOneFrame());
		lastAmount = 1f;
	}

	/// <summary>
	/// Each case adds burning effects at its own health fractions, and one hit can cross several of
	/// them. For example, a type 3 hit from 0.7 to 0.25 passes both 0.6 and 0.3, so Burning1 and
	/// Burning2 both spawn. Effects go into fxList so that OnDespawned can return them to the pool.
	/// </summary>
	void HandleonHurt (Health hp)
	{
		switch (type) {
		case 1:
			break;
		case 2:
			if (lastAmount > 0.6f && hp.amount < 0.6f) {
				fxList.Add (this.SpawnFX ("Burning1"));
                MediaPlayer.PlaySound("burning");
			}
			break;
		case 3:
			if (lastAmount > 0.6f && hp.amount < 0.6f) {
				fxList.Add (this.SpawnFX ("Burning1"));
                MediaPlayer.PlaySound("burning");
            }
			if (lastAmount > 0.3f && hp.amount < 0.3f) {
				fxList.Add (this.SpawnFX ("Burning2"));
                MediaPlayer.PlaySound("burning");
            }
			break;
		case 4:
			if (lastAmount > 0.8f && hp.amount < 0.8f) {
				fxList.Add (this.SpawnFX ("Burning1"));
                MediaPlayer.PlaySound("burning");
            }
			if (lastAmount > 0.5f && hp.amount < 0.5f) {
				fxList.Add (this.SpawnFX ("Burning2"));
                MediaPlayer.PlaySound("burning");
            }
			if (lastAmount > 0.2f && hp.amount < 0.2f) {
				fxList.Add (this.SpawnFX ("Burning1"));
                MediaPlayer.PlaySound("burning");
            }
			break;
		}
		lastAmount = hp.amount;
	}

	/// <summary>
	/// The effect is parented to the plane so that it moves with it. Type 1 centres it. Type 4 with
	/// subType 1 places it within radius 17. Every other type uses a random point in a random
	/// rectangle from areas, so those types need at least one area.
	/// </summary>
	Transform SpawnFX(string fxName){
		Transform fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[fxName]);
		fx.parent = this.transform;
		if(type == 1){
			fx.localPosition = Vector3.zero;
        }
        else if (type == 4 && subType == 1)
        {
            fx.localPosition = Random.insideUnitCircle * 17;
        }
		else{
			Rect area = areas[Random.Range(0,areas.Length)];
			fx.localPosition = new Vector3(Random.Range(area.xMin,area.xMax), Random.Range(area.yMin,area.yMax));
		}
		return fx;
	}

	/// <summary>
	/// Every explosion is detached from the plane so that it stays in the world after the plane
	/// despawns. The delays of 0.1 and 0.2 make the blasts go off one after another.
	/// </summary>
	void SpawnDeadFX(){
		switch(type){
		case 1:
			SpawnFX("Explode2").parent = null;
            MediaPlayer.PlaySound("机体残骸爆炸音效1");
			break;
		case 2:
			SpawnFX("Explode2").parent = null;
			Transform fx = SpawnFX("Explode2");
			fx.parent = null;
			fx.GetComponent<AutoPlayParticles>().delay = 0.1f;
            MediaPlayer.PlaySound("机体残骸爆炸音效1");
			break;
		case 3:
			SpawnFX("Explode3").parent = null;
			fx = SpawnFX("Explode2");
			fx.parent = null;
			fx.GetComponent<AutoPlayParticles>().delay = 0.1f;
			SpawnFX("Pieces").parent = null;
            MediaPlayer.PlaySound("hugeEnemyP-explode");
			break;
		case 4:
			SpawnFX("Explode3").parent = null;
			fx = SpawnFX("Explode3");
			fx.parent = null;
			fx.GetComponent<AutoPlayParticles>().delay = 0.1f;
			fx = SpawnFX("Explode2");
			fx.parent = null;
			fx.GetComponent<AutoPlayParticles>().delay = 0.2f;
			SpawnFX("Pieces").parent = null;
            MediaPlayer.PlaySound("hugeEnemyP-explode");
            GameControl.instance.sCamera.Shake();
			break;
		}
	}

	/// <summary>
	/// Waiting one frame lets fields assigned after the pool's spawn call, such as planeData, type
	/// or subType, be in place before SetBatterys reads them.
	/// </summary>
	IEnumerator delayOneFrame(){
		yield return null;
		SetBatterys();
        if (Application.loadedLevelName.Equals("Main") && GameControl.instance.gameMode == 3 && Mode3Controller.instance.CTCBossAlive)
        {
            hp.mode3Invincible = true;
        }
	}

    IEnumerator delayToDo()
    {
        yield return new WaitForSeconds(0.5f);
        // With ten or fewer spawned, the plane destroys itself. Otherwise the item's effect ends:
        // the rush effect stops, the player attacks again, the flag is cleared and the background
        // slows to 0.2.
        if (GameControl.instance.spawnedCount <= 10)
        {
            OnDead(null);
            GameControl.instance.mbg.SetSpeed(2f);
        }
        else
        {
            Player sp = GameControl.instance.player.GetComponent<Player>();
            sp.SetRushFX(false);
            sp.ReAttack();
            GameControl.instance.enableItems[4] = false;
            GameControl.instance.mbg.SetSpeed(0.2f);
        }
    }

	/// <summary>
	/// Unsubscribing here matches the subscriptions in OnSpawned, so handlers do not pile up across
	/// pool reuse.
	/// </summary>
	void OnDespawned()
	{
		hp.onDead -= OnDead;
		hp.onHurt -= HandleonHurt;
		for(int i = 0;i < shooters.Count;i++){
			if(shooters[i] != null && shooterPool.IsSpawned(shooters[i])){
				shooterPool.Despawn(shooters[i]);
			}
		}
		shooters.Clear();

        // Outside "Main", despawning gives no effects, drops, score, or cleanup of effects.
        if (!Application.loadedLevelName.Equals("Main"))
        {
            return;
        }

		// In "Main" the score is added on every despawn, whatever caused it, including the
		// self-destruction in delayToDo.
		SpawnDeadFX();
		for(int i = 0;i < fxList.Count;i++){
			if(PoolManager.Pools["FX"].IsSpawned(fxList[i])){
				PoolManager.Pools["FX"].Despawn(fxList[i]);
			}
		}
		fxList.Clear();
		shooterIndexes.Clear();
		// Mode 4 reads planeData.combination here, so planeData must be set in that mode. It is
		// cleared only after this point.
		if(GameControl.instance.gameMode == 4){
			this.SpawnMode4Item();
		}
		else if(GameControl.instance.bossWave == false){
			GameControl.instance.SpawnHPItem(transform);
			SpawnCoinItem(transform);
		}
		GameControl.instance.score += score;
		GameControl.instance.RemoveObj(gameObject);
		planeData = null;
		CancelInvoke("ContinuedMoving");
	}

	void SpawnExp(int count)
    {
		for (int i = 0; i < count; i++) {
			Transform items = PoolManager.Pools["Items"].Spawn (PoolManager.Pools ["Items"].prefabs ["ExpItem"]);
			items.position = (Vector2)transform.position;
		}
	}

	/// <summary>
	/// The drop depends on the combination type. 401 drops one experience item, 402 a bomb, 403
	/// hands off to GameControl, and 404 drops five HP items and ten coins. Any other type drops
	/// nothing.
	/// </summary>
	void SpawnMode4Item()
    {
		switch (planeData.combination.type) {
		case 401:
			this.SpawnExp (1);
			break;
		case 402:
			Transform items = PoolManager.Pools["Items"].Spawn (PoolManager.Pools ["Items"].prefabs ["BombItem"]);
			items.position = (Vector2)transform.position;
			break;
		case 403:
			GameControl.instance.Mode403Dead ();
			break;
		case 404:
			for (int i = 0; i < 5; i++) {
				items = PoolManager.Pools["Items"].Spawn (PoolManager.Pools ["Items"].prefabs ["HPItem"]);
				items.position = (Vector2)transform.position;
			}
			for (int i = 0; i < 10; i++) {
				items = PoolManager.Pools["Items"].Spawn (PoolManager.Pools ["Items"].prefabs ["CoinItem"]);
				items.position = (Vector2)transform.position;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Type 1 drops nothing at damageLevel 1. Otherwise there is a 50% chance to drop
	/// GameData.GetCoin(type) coins, all placed at the plane's position with z set to 0.
	/// </summary>
	void SpawnCoinItem(Transform tran)
    {
		if (type == 1 && GameControl.instance.damageLevel == 1) {
			return;
		}
		float Proportion = 0.5f;
		if (Random.Range (0f, 1f) < Proportion) {
			int count = GameData.GetCoin (type);
			for (int i = 0; i < count; i++) {
				Transform coin = PoolManager.Pools["Items"].Spawn (PoolManager.Pools ["Items"].prefabs ["CoinItem"]);
				coin.position = (Vector2)tran.position;
			}
		}
	}

	void OnDead(Health hp)
    {
		PoolManager.Pools["Planes"].Despawn(transform);
	}

	/// <summary>
	/// Outside "Main" the values are fixed, 200 HP and 1200 score, in place of the GameData tables.
	/// </summary>
	void SetHP()
    {
        if (Application.loadedLevelName.Equals("Main"))
        {
            hp.maxHP = GameData.GetHP(type);
        }
        else
        {
            hp.maxHP = 200;
        }
        hp.FullHP();
        if (Application.loadedLevelName.Equals("Main"))
        {
            score = GameData.GetScore(type);
        }
        else
        {
            score = 1200;
        }
    }

	/// <summary>
	/// The count is checked even when the shooter was not in the list, so the plane dies whenever
	/// no shooters remain.
	/// </summary>
	public void LostShooter(Transform shooter)
    {
		shooters.Remove (shooter);
		if (shooters.Count <= 0) {
			OnDead(null);
		}
	}

	/// <summary>
	/// Cancelling first means repeated calls restart the pause instead of stacking resumes. The AI
	/// resumes through ContinuedMoving after the last duration given.
	/// </summary>
	public void StopMoving (float duration)
	{
		CancelInvoke ("ContinuedMoving");
		ai.SetState(SimpleAI.AIState.None);
		Invoke ("ContinuedMoving", duration);
	}

	void ContinuedMoving ()
	{
		ai.ResetState();
	}
	
	public void SetBatterys()
    {
        int count;
        if (planeData == null)
        {
			// Mode 3 draws shooter kinds from this list and removes kinds as they reach their
			// caps, so it is refilled with every index on each call and GetIndexMode3 drops the
			// kinds that other planes have capped.
			shooterIndexes.Clear ();
			for (int i = 0; i < shooterNames.Length; i++) {
				shooterIndexes.Add (i);
			}
            count = batterys.Length;
            if (type == 4)
            {
                // damageLevel 1 gives index 0, so Random.Range(4, 5) returns 4. damageLevel 2
                // gives index 2, so the count is 4 or 5. damageLevel 5 gives index 8, so it is 5
                // or 6. Only levels 1 to 5 stay inside the ten-entry array.
                int index = 2 * GameControl.instance.damageLevel - 2;
                count = Random.Range(type4Lengths[index], type4Lengths[index + 1] + 1);
                if (GameControl.instance.gameMode == 3 && Mode3Controller.instance.CTCBossAlive)
                {
                    count = enableBatteryCount;
                }
            }
		} else {
            // With planeData, the gun count comes from its battery list, and batterys must have at
            // least that many slots.
            count = planeData.batterys.Length;
			if (GameControl.instance.gameMode != 3) {
				// For example, a 1000 HP plane gets 1500. FullHP refills to the new maximum.
				hp.maxHP *= 1.5f;
				hp.FullHP ();
			}
			if (planeData.combination.type == 404) {
				hp.maxHP = 9999;
				hp.FullHP ();
			}
		}
		for (int i = 0; i < count; i++) {
			// Each shooter takes the slot's position, parent and rotation, so it follows the
			// plane's hierarchy, not the slot transform itself.
			Transform obj = shooterPool.Spawn(shooterPool.prefabs[shooterNames[GetIndex(i)]]);
			obj.position = batterys [i].position;
			obj.parent = batterys [i].parent;
			obj.eulerAngles = batterys [i].eulerAngles;
			shooters.Add (obj);
            SimpleShooter shooter = obj.GetComponent<SimpleShooter>();
            shooter.mainPlane = this;
            shooter.index = i;
            if (Application.loadedLevelName.Equals("Main"))
            {
                shooter.hp.maxHP = GameData.GetCannonHP(type);
                if (planeData != null && planeData.combination.type == 404)
                {
                    shooter.hp.maxHP = 5555;
                }
            }
            else
            {
                shooter.hp.mode3Invincible = true;
                shooter.hp.maxHP = 200;
            }
            if (Application.loadedLevelName.Equals("Main"))
            {
                shooter.score = GameData.GetCannonScore(type);
            }
            else
            {
                shooter.score = 320;
            }
			shooter.hp.FullHP();
            if (Application.loadedLevelName.Equals("Main"))
            {
                shooter.damage = GameData.GetDamage();
                if (planeData != null && planeData.combination.type == 404)
                {
                    shooter.damage = 25;
                }
            }
            else
            {
                shooter.damage = 10;
            }
            // Outside "Main" the shooters get no additions, never start shooting and are never
            // added to batteryList.
            if (!Application.loadedLevelName.Equals("Main"))
            {
                continue;
            }
            // Shields come from a shared count, one per shooter, in spawn order, until the count
            // runs out.
            if (GameControl.instance.galaxyShieldCount > 0)
            {
                Transform shield = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["GalaxyShield"]);
                shield.parent = obj;
                shield.localPosition = Vector3.zero;
                shooter.hp.galaxyShield = shield;
                GameControl.instance.galaxyShieldCount--;
            }
            // While the mode 3 boss is alive, only the first shooter spawned after
            // mode3ItemATrigger becomes vulnerable and gets a target marker. All later shooters
            // stay invincible.
            if (GameControl.instance.gameMode == 3 && Mode3Controller.instance.CTCBossAlive)
            {
                if (GameControl.instance.mode3ItemATrigger)
                {
                    GameControl.instance.mode3ItemATrigger = false;
                    shooter.hp.mode3Invincible = false;
                    Transform target = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Mode3Target"]);
                    target.parent = obj;
                    target.localPosition = Vector3.zero;
                    shooter.hp.mode3Target = target;
                }
                else
                {
                    shooter.hp.mode3Invincible = true;
                }
            }
            SetAddition(subType, shooter, planeData);
			shooter.StartShoot();
			GameControl.instance.batteryList.Add(obj.gameObject);
		}
	}

    /// <summary>
    /// The sources are tried in order: planeData, the non-"Main" scene, mode 3, the queued
    /// batteryIndexes, and finally blvShooterType. A queued entry is used once and then removed.
    /// </summary>
    int GetIndex(int i)
    {
        if (planeData != null)
        {
            return planeData.batterys[i];
        }
        if (!Application.loadedLevelName.Equals("Main"))
        {
            return GetIndexByType(0);
        }
        if (GameControl.instance.gameMode == 3)
        {
            return GetIndexMode3();
        }
        if (GameControl.instance.batteryIndexes.Count > 0)
        {
            int index = GetIndexByType(GameControl.instance.batteryIndexes[0]);
            GameControl.instance.batteryIndexes.RemoveAt(0);
            return index;
        }
		switch (GameControl.instance.blvShooterType) {
		case 1:
			return GetIndexByType(0);
		case 2:
			return GetIndexByType(1);
		default:
			// The integer Random.Range excludes its upper bound, so this picks group 0 or 1.
			return GetIndexByType(Random.Range(0,2));
		}
    }

    int GetIndexByType(int type)
    {
		string[] typeStr = shooterTypes [type].Split (new char[]{ '-' });
		return int.Parse (typeStr [Random.Range (0, typeStr.Length)]);
    }

    int GetIndexMode3()
    {
		// batteryTypeCount is shared through GameControl, so caps set by other planes apply here.
		// Kinds 4, 5, 6, 7 and 9 allow two each, and kind 4 allows only one once any kind 5
		// exists. The other nine kinds are never removed, so the list cannot be empty for the
		// pick.
		shooterIndexes.RemoveAll (k => (k == 4 || k == 5 || k == 6 || k == 7 || k == 9) && batteryTypeCount [k] >= 2 || k == 4 && batteryTypeCount [5] > 0 && batteryTypeCount [4] >= 1);
		int index = shooterIndexes[Random.Range(0, shooterIndexes.Count)];
		batteryTypeCount [index]++;
		switch (index) {
		case 4:
			if (batteryTypeCount [index] >= 2) {
				shooterIndexes.Remove (index);
			} else if (batteryTypeCount [5] > 0 && batteryTypeCount [index] >= 1) {
				shooterIndexes.Remove (index);
			}
			break;
		case 5:
		case 6:
		case 7:
		case 9:
			if (batteryTypeCount [index] >= 2) {
				shooterIndexes.Remove (index);
			}
			break;
		default:
			break;
		}
        return index;
    }

	/// <summary>
	/// In mode 3 only type 4 gets a subType bonus of 0.2. Mode 2 adds 0.2 damage on top. Outside
	/// mode 3 the larger bonuses apply only to planes with planeData. For example, subType 1 in
	/// mode 2 gives 0.3 + 0.3 + 0.2 = 0.8 damage.
	/// </summary>
	void SetAddition(int subType, SimpleShooter shooter, GameControl.PlaneData data)
    {
        float okDamageAddition = GameControl.instance.gameMode == 2 ? 0.2f : 0;
        if (GameControl.instance.gameMode == 3)
        {
            if (type == 4)
            {
                switch (subType)
                {
                    case 1:
                        shooter.damageAddition = 0.2f + okDamageAddition;
                        break;
                    case 2:
                        shooter.speedAddition = 0.2f;
                        break;
                    case 3:
                        shooter.hpAddition = 0.2f;
                        break;
                    case 4:
                        // subType 4 picks one of the bonuses 1 to 3 at random, since the upper
                        // bound 4 is excluded.
                        SetAddition(Random.Range(1, 4), shooter, data);
                        break;
                }
            }
            else
            {
                shooter.damageAddition = okDamageAddition;
            }
        }
        else
        {
            if(data != null){
                float hpAddition = 0.5f;
                float damageAddition = 0.3f;
                if (type == 4)
                {
                    switch (subType)
                    {
                        case 1:
                            shooter.damageAddition = 0.3f + damageAddition;
                            break;
                        case 2:
                            shooter.speedAddition = 0.3f;
                            break;
                        case 3:
                            shooter.hpAddition = 0.3f + hpAddition;
                            break;
                        case 4:
                            // The inner call adds the mode 2 bonus already.
                            SetAddition(Random.Range(1, 4), shooter, data);
                            return;
                    }
                }
			}
			// This is added rather than assigned, so it stacks on the subType damage bonus set
			// above.
			shooter.damageAddition += okDamageAddition;
        }
    }
}
