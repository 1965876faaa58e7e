/*
 * Configures a laser-firing player plane from the level and genius values held by Player. In the
 * Main scene, OnSpawned adjusts hp, gives HP ball rates to GameControl and hooks battery-destroyed
 * handlers, and OnDespawned undoes these. Init swaps in the sprite, wing effect and main laser
 * prefab for the current level, then schedules InitShooters half a second later. InitShooters
 * activates the lasers and sets their damage, fire interval and width. StopAttack disables every
 * laser, and ReAttack reruns InitShooters after the given duration.
 */
using UnityEngine;
using PathologicalGames;
public class PlaneLight: Player {

	public SimpleLaser[] lasers;
	private int destroyBatteryCount;
	/// <summary>
	/// Per-level tables indexed by Player.level-1, so level must be 1 to 5. damages is used only
	/// when neither genius[8] nor genius[0] is above zero.
	/// </summary>
	private float[] damages = new float[]{14f, 19.7f, 24.5f, 30.9f, 36f};
	private float[] damageGenius = new float[]{14.4f, 20f, 25.3f, 31.3f, 36.6f};
	/// <summary>
	/// Added once for each genius[0] point beyond the first. At level 1 with genius[0]=3, damage =
	/// 14.4 + 2*0.225 = 14.85.
	/// </summary>
	private float[] damageGeniusDelta = new float[]{0.225f, 0.325f, 0.4f, 0.425f, 0.575f};
	private float[] damageGenius2 = new float[]{15.7f, 21.8f, 27.4f, 33.6f, 39.6f};
	private float[] damageGeniusDelta2 = new float[]{0.2f, 0.3f, 0.4f, 0.6f, 0.6f};
	private float[] sideDamages = new float[]{0f, 0f, 1.9f, 2.5f, 3.1f};
	private int[] widths = new int[]{50, 60, 60, 80, 80};

	private string[] laserNames = new string[]{"Laser1", "Laser2", "Laser2", "Laser3", "Laser5"};
	private string[] spriteNames = new string[]{"未来-光翼1J", "未来-光翼1J", "未来-光翼2J", "未来-光翼2J", "未来-光翼3J"};
	private string[] wingNames = new string[]{"WingLight1", "WingLight1", "WingLight2", "WingLight2", "WingLight3"};
	private Transform wing;
	protected override void OnSpawned(){
		base.OnSpawned();
		if (!Application.loadedLevelName.Equals("Main")) {
			return;
		}
		// The maximum is raised before FullHP runs, so the refill comes after the increase.
		hp.maxHP += 4*Player.genius[4];
		hp.FullHP();
		hp.def = Player.genius[1]*0.4f;
		// All four rates scale linearly with genius[7]. With genius[7]=5 they are 0.006, 0.04,
		// 0.128 and 0.24.
		float[] rates = new float[]{Player.genius[7]*0.0012f, Player.genius[7]*0.008f, Player.genius[7]*0.0256f, Player.genius[7]*0.048f};
		GameControl.instance.HPBallRates = rates;	
		if (Player.genius[12]>0) {
			// The subscriptions here are conditional, but OnDespawned removes both handlers every
			// time. In C#, removing a handler that was never added does nothing.
			GameControl.instance.onDestoryBattery += OnGenius12;
		}
		if (Player.genius[13]>0) {
			GameControl.instance.onDestoryBattery += OnGenius13;
		}
	}

	private void OnGenius12 (int data)
	{
		Transform particle = PoolManager.Pools ["Bullets"].Spawn(PoolManager.Pools ["Bullets"].prefabs ["Star1"]);
		particle.GetComponent<SimpleStar> ().damage = 500;
		particle.position = GameControl.instance.lastBattery.transform.position;
	}

	private void OnGenius13 (int data)
	{
		// Counts destroyed batteries. Every fifth one calls SetInvincible(8) and resets the count.
		destroyBatteryCount++;
		if(destroyBatteryCount>=5){
			hp.statusEffects.SetInvincible(8);
			destroyBatteryCount = 0;
		}
	}
	protected override void OnDespawned(){
		base.OnDespawned();
		if (!Application.loadedLevelName.Equals("Main")) {
			return;
		}
		GameControl.instance.HPBallRates = null;	
		GameControl.instance.onDestoryBattery -= OnGenius12;
		GameControl.instance.onDestoryBattery -= OnGenius13;
	}

	public override void Init ()
	{
		base.Init ();
		sprite.SetSprite(spriteNames[Player.level-1]);
		sprite.MakePixelPerfect();
		// The wing from an earlier Init goes back to the FX pool before the new level's wing is
		// spawned, so only one stays attached.
		if (wing) {
			PoolManager.Pools["FX"].Despawn(wing);
		}
		wing = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[wingNames[Player.level-1]]);
		wing.parent = tran;
		wing.localPosition = Vector3.zero;

		// Only slot 0 is replaced for each level. Slots 1 and 2 are never respawned here.
		if(lasers[0]!=null){
			PoolManager.Pools ["Bullets"].Despawn(lasers[0].transform);
		}

		Transform laser = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs[laserNames[Player.level-1]]);
		laser.parent = tran;
		laser.localPosition = new Vector3(0, 4, 1);
		lasers[0] = laser.GetComponent<SimpleLaser>();
		// Spawned inactive. InitShooters turns it on after the 0.5 delay scheduled below.
		laser.gameObject.SetActive (false);

		Invoke ("InitShooters", 0.5f);
	}

	public override void EatHP (float value)
	{
		// Each heal gets a flat bonus of 0.1 per genius[10] point.
		hp.value += value + 0.1f * Player.genius [10];
	}

	private void InitShooters(){
		if (rushing) {
			return;
		}
		lasers [0].gameObject.SetActive (true);
		if(Player.genius[8]>0){
			// genius[8] takes priority over genius[0]. At level 2 with genius[8]=3, damage = 21.8
			// + 2*0.3 = 22.4.
			lasers[0].damage = damageGenius2[Player.level-1] + (Player.genius[8]-1)*damageGeniusDelta2[Player.level-1];
		}else{
			if(Player.genius[0]>0){
				lasers [0].damage = damageGenius[Player.level - 1] + (Player.genius [0] - 1) * damageGeniusDelta [Player.level - 1];
			}else{
				lasers [0].damage = damages [Player.level - 1];
			}
		}
		// Base rate is 10 shots per second, plus 0.4 per genius[5] point. genius[5]=5 gives an
		// interval of 1/12.
		lasers [0].waitTime = 1f / (10f + Player.genius [5] * 0.4f);
		// At level 1 with genius[2]=5, width = 50 * 1.4 = 70.
		lasers [0].width = widths [Player.level - 1] * (1+Player.genius [2] * 0.08f);

		if (Player.level > 2) {
			if (Player.genius [3] > 0) {
				// Both side lasers share one damage, interval and width. At level 3 with
				// genius[3]=2, damage = 1.9 + 0.6 = 2.5.
				lasers[1].damage = sideDamages [Player.level - 1] + Player.genius [3] * 0.3f;
				lasers[2].damage = lasers [1].damage;
				lasers[2].gameObject.SetActive (true);
				lasers[1].gameObject.SetActive (true);
				lasers [1].waitTime = 1f / (10f + Player.genius [9] * 0.4f);
				lasers [2].waitTime = lasers [1].waitTime;
				lasers [1].width = 50 + Player.genius [6] * 2;
				lasers [2].width = lasers [1].width;
			}
		} else {
			lasers [2].gameObject.SetActive (false);
			lasers [1].gameObject.SetActive (false);
		}
		lasers[0].castAll = (Player.genius[11]==1);
	}

	public override void StopAttack(float duration){
		for(int i=0;i<lasers.Length; i++){
			lasers[i].gameObject.SetActive(false);
		}
		CancelInvoke ("ReAttack");
		// Cancelling first means only the latest StopAttack decides when firing resumes.
		Invoke ("ReAttack", duration);
	}
	
	public override void ReAttack(){
		InitShooters ();
	}
}
