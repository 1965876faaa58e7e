/*
 * Sets up a player plane that fires from mirrored left and right shooter arrays, plus an optional
 * big shooter. In Main, OnSpawned adjusts hp, bomb, second-life and hp scale from genius values
 * and may hook a hurt handler. Init refreshes the sprite and wing for the level and schedules
 * InitShooters. InitShooters picks the active shooter slots into indexs and gives each left/right
 * pair the same damage, bullet id and interval through GetDamage and GetBulletName. StopAttack
 * stops every shooter, and ReAttack rebuilds them through InitShooters.
 */
using UnityEngine;
using PathologicalGames;
public class PlaneWind: Player {
	public SimpleShooter[] leftShooters;
	public SimpleShooter[] rightShooters;
	public SimpleShooter bigShooter;

	/// <summary>
	/// Indexed by level-1. GetDamage reads slot 0 from mainDamages, slot 1 from side2Damages, slot
	/// 2 from side5Damages and slot 3 from side4Damages.
	/// </summary>
	private float[] mainDamages = new float[]{9, 7, 9, 11, 12};
	private float[] side2Damages = new float[]{0, 5, 6, 7, 7};
	private float[] side4Damages = new float[]{0, 0, 0, 2, 4};
	private float[] side5Damages = new float[]{0, 0, 3, 3, 3};

	private string[] spriteNames = new string[]{"未来-风翼1J", "未来-风翼1J", "未来-风翼2J", "未来-风翼2J", "未来-风翼3J"};
	private string[] wingNames = new string[]{"WingWind1", "WingWind1", "WingWind2", "WingWind2", "WingWind2"};
	private Transform wing;

	/// <summary>
	/// Shooter slots that fire at the current level, searched by EnableShooter.
	/// </summary>
	private int[] indexs;
	protected override void OnSpawned(){
		base.OnSpawned();
		if (!Application.loadedLevelName.Equals("Main")) {
			return;
		}
		hp.maxHP += 4*Player.genius[4];
		hp.FullHP();
		hp.def = Player.genius[1]*0.4f;
		float[] rates = new float[]{Player.genius[7]*0.0012f, Player.genius[7]*0.008f, Player.genius[7]*0.0256f, Player.genius[7]*0.048f};
		GameControl.instance.HPBallRates = rates;

		bombDamage = 15000+Player.genius[8]*1000;
		if(Player.genius[8]>0){
			bombCount = 2;
		}
		secondLife = Player.genius[10]>0;
		// genius[10]=2 gives a factor of 0.4.
		secondLifeFactor = Player.genius[10]*0.2f;
		// Each genius[12] point shrinks the hp object's scale by 0.25, so 2 points give 0.5.
		float sc = 1 - Player.genius[12]*0.25f;
		hp.transform.localScale = new Vector3(sc, sc, 1);

		if (Player.genius [13] > 0) {
			hp.onHurt += HandleonHurt;	
		}
	}

	void HandleonHurt (Health hp)
	{
		// Each hurt event has a 35% chance to spawn ShieldWind at the plane.
		if(Random.Range(0f, 1f)<0.35f){
			SpawnPool bulletP = PoolManager.Pools["Bullets"];
			Transform particle = bulletP.Spawn(bulletP.prefabs["ShieldWind"]);
			particle.position = tran.position;
		}
	}

	protected override void OnDespawned(){
		base.OnDespawned();
		// Cancelled before the scene check so a pending InitShooters does not run after despawn.
		CancelInvoke ("InitShooters");
		if (!Application.loadedLevelName.Equals("Main")) {
			return;
		}
		GameControl.instance.HPBallRates = null;	
		hp.onHurt -= HandleonHurt;	
	}
	public override void Init ()
	{
		sprite.SetSprite(spriteNames[Player.level-1]);
		sprite.MakePixelPerfect();
		if (wing) {
			PoolManager.Pools["FX"].Despawn(wing);
		}
		wing = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[wingNames[Player.level-1]]);
		wing.parent = tran;
		wing.localPosition = Vector3.zero;
		Invoke ("InitShooters", 0.5f);
	}

	public override void EatHP (float value)
	{
		hp.value += value + 0.1f * Player.genius [3];
	}

	private void InitShooters(){
		if (rushing) {
			return;
		}
		// Level 1 uses slot 0, levels 2 and 3 use slots 0 and 1, and levels 4 and 5 add slot 3.
		switch(Player.level){
			case 1:
			indexs =new int[]{0};
			break;
			case 2:
			indexs = new int[]{0,1};
			break;
			case 3:
			indexs = new int[]{0,1};
			break;
			case 4:				
			indexs = new int[]{0,1,3};
			break;
			case 5:
			indexs = new int[]{0,1,3};
			break;
		}
		// genius[11] adds slot 2 from level 3 onward.
		if (Player.genius [11] > 0) {		
			switch(Player.level){
				case 3:
				indexs = new int[]{0,1,2};
				break;
				case 4:
				indexs = new int[]{0,1,2,3};
				break;
				case 5:
				indexs = new int[]{0,1,2,3};
				break;
			}
		}

		// genius[6] both turns on the big shooter and raises its damage: 2 points give 25.
		int bigId = Player.genius [6];
		if(bigId>0){
			bigShooter.bulletId = 30;
			bigShooter.damage = 19 + bigId*3;
			bigShooter.speed = 110;
			// genius[9]=5 gives an interval of 1/1.5, about 0.67.
			bigShooter.waitTime = 1f / (1f+0.1f*Player.genius[9]);
			bigShooter.StartShoot ();
		}

		// rightShooters is indexed with leftShooters' length, so it needs at least as many
		// entries. Both sides of a pair get identical settings.
		for(int i=0; i<leftShooters.Length; i++){
			//use bullet
			if(EnableShooter(i)){
				leftShooters[i].damage = GetDamage (i);
				rightShooters[i].damage = leftShooters[i].damage;
				leftShooters[i].speed = 96;
				rightShooters[i].speed = 96;
				leftShooters[i].bulletId = GetBulletName(i, Player.level);
				rightShooters[i].bulletId = GetBulletName(i, Player.level);
				if(i==0){
					// Slot 0's rate grows with genius[2] and the other slots' with genius[5]. Both
					// start at 10 shots per second.
					leftShooters[i].waitTime = 1f / (10f+Player.genius[2]*0.4f);
					rightShooters[i].waitTime = leftShooters[i].waitTime;
				}else{
					leftShooters[i].waitTime = 1f / (10f+Player.genius[5]*0.4f);
					rightShooters[i].waitTime = leftShooters[i].waitTime;
				}
				leftShooters[i].StartShootNow();
				rightShooters[i].StartShootNow();
			}else{
				leftShooters[i].StopShoot();
				rightShooters[i].StopShoot();
			}
		}
	}

	private bool EnableShooter(int index){
		for(int i=0; i<indexs.Length; i++){
			if(indexs[i] == index){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a base id plus 14. Slot 0 at level 3 gives 3+14=17, slot 2 always gives 19, and any
	/// other slot gives 15.
	/// </summary>
	private int GetBulletName(int i, int level){
		int ret = 1;
		switch (i) {
			case 1:
			int[] id1 = new int[]{0, 1, 2, 3, 4};
			ret = id1[level-1];
			break;
			case 2:
			ret = 5;
			break;
			case 3:
			int[] id3 = new int[]{0, 0, 0, 2, 3};
			ret = id3[level-1];
			break;
			case 0:
			int[] id0 = new int[]{2, 2, 3, 4, 5};
			ret = id0[level-1];
			break;
		}
		return ret + 14;
	}

	public float GetDamage(int index){
		float damage = 0;
		switch(index){
			case 0:
			damage = mainDamages[Player.level-1] + Player.genius[0]*0.2f;
			break;
			case 1:
			// Slot 1 gains 0.4 per genius[5] point at level 3 and 0.2 otherwise. At level 3 with
			// genius[5]=5, damage = 6 + 2 = 8.
			damage = side2Damages[Player.level-1] + Player.genius[5] * (Player.level == 3? 0.4f:0.2f);
			break;
			case 2:
			damage = side5Damages[Player.level-1];
			break;
			case 3:
			damage = side4Damages[Player.level-1];
			break;
		}
		return damage;
	}

	public override void StopAttack(float duration){
		for(int i=0; i<leftShooters.Length; i++){
			leftShooters[i].StopShoot();
			rightShooters[i].StopShoot();
		}
		bigShooter.StopShoot();
		// A pending InitShooters from Init is cancelled too, so it cannot restart firing before
		// the duration ends.
		CancelInvoke ("InitShooters");
		CancelInvoke ("ReAttack");
		Invoke ("ReAttack", duration);
	}
	
	public override void ReAttack(){
		InitShooters ();
	}
}
