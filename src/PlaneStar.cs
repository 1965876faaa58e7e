/*
 * Runs a player plane that fires star bullets from a repeating Attack timer. Outside Main, it
 * repeats Attack every 0.6666. In Main, OnSpawned derives hp, bomb, energy-bomb and timing values
 * from genius entries, hooks battery-destroyed handlers and configures the cooldown manager. Init
 * caches the damage, scale and bullet prefab names for the level, which Attack reads, so Init must
 * run for them to apply. With genius[1] set, a two-finger touch fires an energy bomb gated by the
 * cooldown manager in place of the base behaviour.
 */
using UnityEngine;
using PathologicalGames;
public class PlaneStar: Player {
	public SimpleShooter shooter;

	private float energyBombDamage;
	private float damage;
	private float sideDamage;
	private float scale;
	private float energyInvincibleTime;
   	private int destroyBatteryCount;
	private string bulletName = "StarBullet1";
	private string sideBulletName = "StarBullet1";
	private string energyBombName = "EnergyBomb";
	/// <summary>
	/// Levels 3 to 5 share the main damage. sideDamages is zero below level 4, and a zero value
	/// keeps Attack from firing side bullets.
	/// </summary>
	private float[] damages = new float[]{174, 240, 305, 305, 305};
	private float[] deltaDamages = new float[]{5.2f, 7, 9, 9, 9};
	private float[] sideDamages = new float[]{0, 0, 0, 65f, 130f};
	private float[] deltaSideDamages = new float[]{0, 0, 0, 0.5f, 1};
	/// <summary>
	/// Seconds between Attack calls. OnSpawned recomputes it, and ReAttack reuses it.
	/// </summary>
	private float waitTime = 1.33333334f;
	private float energyCoolDownTime = 15;
	private string[] spriteNames = new string[]{"未来-星翼1J", "未来-星翼1J", "未来-星翼2J", "未来-星翼2J", "未来-星翼3J"};
	private string[] wingNames = new string[]{"WingStar1", "WingStar1", "WingStar2", "WingStar2", "WingStar3"};

	private string[] bulletNames = new string[]{"StarBullet1", "StarBullet2", "StarBullet2", "StarBullet3", "StarBullet3"};
	private string[] sideBulletNames = new string[]{"StarBullet1", "StarBullet1", "StarBullet1", "StarBullet1", "StarBullet2"};
	private Transform wing;	

	private SpawnPool bulletPool{
		get{
			return PoolManager.Pools["Bullets"];
		}
	}

	protected override void OnSpawned(){
		base.OnSpawned();
		if (!Application.loadedLevelName.Equals("Main")) {
			InvokeRepeating ("Attack", 0.6666f, 0.6666f);
			return;
		}
		if(Player.genius[11]>0){
			GameControl.instance.onDestoryBattery += OnGenius11;
		}

		if(Player.genius[12]>0){
			GameControl.instance.onDestoryBattery += OnGenius12;
		}

		if(Player.genius[1]>0){
			// bombCount is zeroed and the cooldown starts at once, so the first energy bomb waits
			// a full cooldown, which is 13 with genius[6]=4. The genius[5] check below can still
			// set bombCount to 2.
			bombCount = 0;
			energyCoolDownTime = 15 - Player.genius[6]*0.5f;
			GameControl.instance.cdManager.CoolDown(energyCoolDownTime);
		}
		hp.def = Player.genius[4]*0.4f;
		// maxHP is assigned, not increased, so pooled respawns do not accumulate: genius[7]=3
		// gives 112.
		hp.maxHP = 100 + Player.genius[7]*4;
		hp.FullHP();

		bombDamage = 15000 + Player.genius[5]*1000;
		if(Player.genius[5]>0){
			bombCount = 2;
		}

		// With genius[8]=0 the interval is 1.333. With genius[8]=5 it is 1/1.0 = 1.
		waitTime = 1f / (0.75f + 0.05f* Player.genius [8]);
		energyInvincibleTime = 1.5f +  Player.genius[9] * 0.3f;
		// With genius[1]=1 and genius[3]=2, damage = 1750 + 250 + 400 = 2400.
		energyBombDamage = 1750 + Player.genius[1]*250 +  Player.genius[3]*200;

		if(Player.genius[13]>0){
			energyBombName = "EnergyBomb2";
		}

		float[] rates = new float[]{Player.genius[10]*0.0012f, Player.genius[10]*0.008f, Player.genius[10]*0.0256f, Player.genius[10]*0.048f};
		GameControl.instance.HPBallRates = rates;	

		InvokeRepeating ("Attack", waitTime, waitTime);
		GameControl.instance.cdManager.SetIcon("starIcon");
		GameControl.instance.cdManager.SetPos(4);
	}

	protected override void OnDespawned(){
		base.OnDespawned();
		// Cancelled before the scene check because the non-Main path also starts the Attack loop.
		CancelInvoke("Attack");
		if (!Application.loadedLevelName.Equals("Main")) {
			return;
		}
		GameControl.instance.cdManager.Cancle();
		GameControl.instance.HPBallRates = null;	
		GameControl.instance.onDestoryBattery -= OnGenius11;
		GameControl.instance.onDestoryBattery -= OnGenius12;
	}

	private void OnGenius12 (int data)
	{
		destroyBatteryCount++;
		// Every second destroyed battery spawns an EnergyBomb3 with a fixed 1000 damage.
		if(destroyBatteryCount>=2){
			destroyBatteryCount = 0;
			SpawnEneryBomb3();
		}
	}
	
	private void OnGenius11(int data){
		Transform particle = PoolManager.Pools ["Bullets"].Spawn(PoolManager.Pools ["Bullets"].prefabs ["StarBullet3"]);
		particle.GetComponent<StarBullet> ().damage = 1000;
		particle.position = GameControl.instance.lastBattery.transform.position;
	}

	public override void Init ()
	{
		// At level 2 with genius[0]=4, damage = 240 + 4*7 = 268.
		damage = damages[Player.level-1] + Player.genius[0]*deltaDamages[Player.level-1];
		sideDamage = sideDamages[Player.level-1]+Player.genius[0]*deltaSideDamages[Player.level-1];
		// Main bullet scale grows 6% per genius[2] point. Side bullets always use 1.
		scale = Player.genius[2]*0.06f + 1;
		sprite.SetSprite(spriteNames[Player.level-1]);
		sprite.MakePixelPerfect();
		if (wing) {
			PoolManager.Pools["FX"].Despawn(wing);
		}
		wing = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[wingNames[Player.level-1]]);
		wing.parent = tran;
		wing.localPosition = Vector3.zero;
		bulletName = bulletNames[Player.level-1];
		sideBulletName = sideBulletNames[Player.level-1];
	}

	private void SpawnEneryBomb3(){
		Transform bomb = PoolManager.Pools ["Bullets"].Spawn (PoolManager.Pools["Bullets"].prefabs["EnergyBomb3"]);
		// Energy bombs are placed at the world origin, not at the plane.
		bomb.position = Vector3.zero;
		bomb.GetComponent<EnergyBomb> ().damage = 1000;
	}

	private Transform SpawnEneryBomb(){
		Transform bomb = PoolManager.Pools ["Bullets"].Spawn (PoolManager.Pools["Bullets"].prefabs[energyBombName]);
		bomb.position = Vector3.zero;
		bomb.GetComponent<EnergyBomb> ().damage = energyBombDamage;
		return bomb;
	}

	protected override void OnTwoFingerTouchDown ()
	{
		if (Player.genius [1] > 0) {
			// If the cooldown is not ready, the touch does nothing, and the base handler is not
			// called in this branch.
			if (GameControl.instance.cdManager.isReady) {
				SpawnEneryBomb();
				GameControl.instance.cdManager.CoolDown(energyCoolDownTime);
				hp.statusEffects.SetInvincible(energyInvincibleTime);
			}
		} else {
			base.OnTwoFingerTouchDown();
		}
	}

	private void Attack(){
		if (rushing) {
			return;
		}
		Transform bullet = bulletPool.Spawn (bulletPool.prefabs [bulletName]);
		if (Application.loadedLevelName.Equals("Main")) {
			// Random.Range with ints excludes the upper bound, so the offset is 50 to 67 in Main
			// and 20 to 37 elsewhere.
			bullet.position = tran.position + new Vector3(0, Random.Range(50, 68), 0);
		} else {
			bullet.position = tran.position + new Vector3(0, Random.Range(20, 38), 0);
		}
		StarBullet bulletStar = bullet.GetComponent<StarBullet> ();
		bulletStar.damage = damage;
		bulletStar.scale = scale;
		bulletStar.Init ();

		if (sideDamage > 0) {
			Transform bullet1 = bulletPool.Spawn (bulletPool.prefabs [sideBulletName]);
			// The side bullet lands within 10 units of the main bullet.
			bullet1.position = bullet.position + 10 * (Vector3)Random.insideUnitCircle;
			StarBullet bulletStar1 = bullet1.GetComponent<StarBullet> ();
			bulletStar1.damage = sideDamage;
			bulletStar1.scale = 1;
			bulletStar1.Init ();
		}
	}
	
	public override void StopAttack(float duration){
		CancelInvoke ("Attack");
		CancelInvoke ("ReAttack");
		Invoke ("ReAttack", duration);
	}
	
	public override void ReAttack(){
		CancelInvoke ("Attack");
		// On restart, the first shot waits a full interval.
		InvokeRepeating ("Attack", waitTime, waitTime);
	}
}
