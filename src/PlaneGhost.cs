/*
 * Plays the ghost-wing player plane: an automatic shooter with level-based damage, plus a teleport
 * on touch. OnSpawned, in the Main scene only, hooks the press handler and cooldown UI and turns
 * talent ranks from Player.genius into cooldown and fire rate. Init then derives damage from
 * Player.level and starts the shooter half a second later. A press while the cooldown is ready
 * moves the plane to the touch point and fires whichever talent extras are taken, and kills from
 * those extras shorten the cooldown. OnDespawned undoes the hooks.
 */
using UnityEngine;

public class PlaneGhost : Player {

    public SimpleShooter shooter;
    public Transform[] energyShootPoints;

    /// <summary>
    /// Per-level tables indexed by Player.level - 1, so the level must be 1 to 5. Init adds the
    /// delta times the talent rank; for example, level 3 with genius[1] = 2 gives 60 + 1 * 2 = 62
    /// damage.
    /// </summary>
    private float[] damages = new float[]{35,48,60,68,76};
    private float[] damagesDelta = new float[]{1, 1.4f, 2, 3.4f, 4.8f };
    /// <summary>
    /// Energy shot damage counts ranks above the first: level 1 with genius[2] = 3 gives 200 + 30 *
    /// 2 = 260.
    /// </summary>
    private float[] energyDamages = new float[] { 200, 280, 392, 549, 768 };
    private float[] deltaEDamages = new float[] { 30, 42, 58.8f, 82, 115f };
    private float[] energySideDamages = new float[] { 53, 75, 104, 145, 204 };
    private float[] deltaSEDamages = new float[] { 8, 11, 15.5f, 22, 30.5f};

    private float coolDownTime = 13;
    private float damage;
    private float energyDamage;
    private float energySDamage;
    /// <summary>
    /// Indexed by SpawnEnergy's index argument: 0 is the straight energy bullet, 1 the missile and
    /// 2 the side missile.
    /// </summary>
    private string[] bulletNames = new string[]{"EnergyBullet", "MissileEnergy", "MissileSideEnergy"};

    /// <summary>
    /// True from a teleporting press until its release, so a release that did not teleport leaves
    /// the time scale alone.
    /// </summary>
    private bool triggerTeleport;
    private float waitTime = 0.1f;

    private string[] spriteNames = new string[]{
        "未来-幽翼1J",
        "未来-幽翼1J",
        "未来-幽翼2J",
        "未来-幽翼2J",
        "未来-幽翼3J"
    };

    private string[] wingNames = new string[]{
        "WingGhost1",
        "WingGhost1",
        "WingGhost2",
        "WingGhost2",
        "WingGhost2"
    };

    private Transform wing;

    private PathologicalGames.SpawnPool bulletPool {
        get { return PathologicalGames.PoolManager.Pools["Bullets"]; }
    }

    protected override void OnSpawned() {
        base.OnSpawned();
        if (!Application.loadedLevelName.Equals("Main")) {
            return;
        }
        TouchControl.onPress += this.HandleonPress;
        GameControl.instance.cdManager.Show();
        // Each genius[0] rank cuts a second from the 13 s cooldown. Each genius[3] rank raises the
        // fire rate by 0.2 shots per second, so rank 5 gives 1 / 5 = 0.2 s between shots.
        coolDownTime = 13 - Player.genius[0];
        waitTime = 1 / (4 + 0.2f * Player.genius[3]);
        if (Player.genius[9] > 0) {
            GameControl.instance.onDestoryBattery += OnGenius9;
        }
        GameControl.instance.cdManager.SetIcon("ghostIcon");
        GameControl.instance.cdManager.SetPos(6);
    }

    void OnGenius9(int data) {
        this.hp.statusEffects.SetInvincible(2);
    }

    void HandleonPress(bool isPress) {

        if (isPress) {
            if (GameControl.instance.cdManager.isReady) {
                // Casting to Vector2 drops the camera depth, so the plane lands at z 0, three
                // units above the touch.
                Vector2 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                tran.transform.position = (Vector3)p + new Vector3(0, 3, 0);
                GameControl.instance.cdManager.CoolDown(coolDownTime);
                GameControl.instance.tm.SetScale(0.5f, 0.4f * Player.genius[4]);
                this.triggerTeleport = true;
                if (Player.genius[4] > 0) {
                    MediaPlayer.PlaySound("UR (os) aether drum 01c");
                }
                if (Player.genius[2] > 0) {
                    Transform energyTran = this.SpawnEnergy(0, 0);
                    SimpleBullet sb = energyTran.GetComponent<SimpleBullet>();
                    sb.damage = energyDamage;
                    sb.onKillTarget += OnKillTarget;
                }
                // Both side missiles leave from shoot points 1 and 2 and share one target, fetched
                // once before the loop.
                if (Player.genius[5] > 0) {
                    Transform target = GameControl.instance.GetTargetEnermy();
                    for (int i = 0; i < 2; ++i) {
                        Transform t = this.SpawnEnergy(i + 1, 2);
                        SimpleMissile sm = t.GetComponent<SimpleMissile>();
                        sm.target = target;
                        sm.bullet.damage = energySDamage;
                        sm.bullet.onKillTarget += OnKillTarget;
                    }
                }
                if (Player.genius[10] > 0) {
                    Transform t = this.bulletPool.Spawn(this.bulletPool.prefabs["Shield"]);
                    t.position = this.tran.position;
                }
                hp.GetCure(Player.genius[7]);
            }
        }
        else if (triggerTeleport) {
            GameControl.instance.tm.SetScale(.5f, 0.4f * Player.genius[4]);
            this.triggerTeleport = false;
            if (Player.genius[4] > 0) {
                MediaPlayer.PlaySound("UR (os) aether drum 01c");
            }
        }

    }

    /// <summary>
    /// Each kill by a teleport extra shortens the remaining cooldown by coolDownTime * genius[8] *
    /// 0.2; for example, a 10 s cooldown at rank 2 loses 4 s. With genius[11], a missile leaves
    /// every shoot point, each dealing 2000 damage. Their kills go through onKillTarget2 to
    /// OnGenius11, which only shortens the cooldown and launches nothing more.
    /// </summary>
    void OnKillTarget(Transform target) {
        GameControl.instance.cdManager.ShortCoolDown(coolDownTime * Player.genius[8] * 0.2f);
        if (Player.genius[11] > 0) {
            for (int i = 0; i < this.energyShootPoints.Length; ++i) {
                if (i == 0) {
                    //standard missle
                    {
                        Transform t = this.SpawnEnergy(i, 1);
                        SimpleMissile sm = t.GetComponent<SimpleMissile>();
                        sm.target = GameControl.instance.GetTargetEnermy();
                        sm.bullet.damage = 2000;
                        sm.bullet.onKillTarget2 += OnGenius11;
                    }
                }
                else {
                    //side missile
                    Transform t = this.SpawnEnergy(i, 2);
                    SimpleMissile sm = t.GetComponent<SimpleMissile>();
                    sm.target = GameControl.instance.GetTargetEnermy();
                    sm.bullet.damage = 2000;
                    sm.bullet.onKillTarget2 += OnGenius11;
                }
            }
        }
    }

    void OnGenius11(Transform target) {
        GameControl.instance.cdManager.ShortCoolDown(coolDownTime * Player.genius[8] * 0.2f);
    }

    /// <summary>
    /// Only shoot point 0 plays the launch sound, so a pair of side missiles does not add it twice.
    /// </summary>
    Transform SpawnEnergy(int shootPoint, int index) {
        if (shootPoint == 0) {
            MediaPlayer.PlaySound("ghost-waves");
        }
        Transform t = bulletPool.Spawn(bulletPool.prefabs[bulletNames[index]]);
        t.position = energyShootPoints[shootPoint].position;
        t.eulerAngles = energyShootPoints[shootPoint].eulerAngles;
        return t;
    }

    protected override void OnDespawned() {
        base.OnDespawned();
        // Cancelled before the scene check, so in any scene a delayed start from Init never fires
        // on a despawned plane.
        CancelInvoke("InitShooters");
        if (!Application.loadedLevelName.Equals("Main")) {
            return;
        }
        TouchControl.onPress -= this.HandleonPress;
        GameControl.instance.cdManager.Cancle();
        GameControl.instance.onDestoryBattery -= this.OnGenius9;
        CancelInvoke("PlaySound");

    }

    public override void Init() {
        sprite.SetSprite(spriteNames[Player.level - 1]);
        sprite.MakePixelPerfect();
        damage = damages[Player.level - 1] + damagesDelta[Player.level - 1] * Player.genius[1];
        energyDamage = energyDamages[Player.level - 1] + deltaEDamages[Player.level - 1] * (Player.genius[2] - 1);
        energySDamage = energySideDamages[Player.level - 1] + deltaSEDamages[Player.level - 1] * (Player.genius[5] - 1);
        // Any wing effect from an earlier Init goes back to the FX pool before the new level's
        // wing is attached at the plane's origin.
        if (wing) {
            PathologicalGames.PoolManager.Pools["FX"].Despawn(wing);
        }
        wing = PathologicalGames.PoolManager.Pools["FX"].Spawn(PathologicalGames.PoolManager.Pools["FX"].prefabs[wingNames[Player.level - 1]]);
        wing.parent = tran;
        wing.localPosition = Vector3.zero;
        this.Invoke("InitShooters", 0.5f);
    }

    void OnDisable() {
        CancelInvoke("PlaySound");
    }

    void InitShooters() {
        // While rushing, the shooter stays off; ReAttack comes back through this same method.
        if (rushing) {
            return;
        }
        shooter.damage = damage;
        shooter.waitTime = waitTime;
        shooter.StartShootNow();
        // Cancelled first so repeated starts never stack wing-sound loops; the sound repeats every
        // 3 s.
        CancelInvoke("PlaySound");
        InvokeRepeating("PlaySound", 0, 3);
    }

    void PlaySound() {
        MediaPlayer.PlayLongSound("ghostWing-1");
    }

    public override void StopAttack(float duration) {
        shooter.StopShoot();
        CancelInvoke("PlaySound");
        // Only the latest stop's duration counts, because an earlier pending ReAttack is
        // cancelled.
        CancelInvoke("ReAttack");
        Invoke("ReAttack", duration);
    }

    public override void ReAttack() {
        InitShooters();
    }
}
