/*
 * Plays the sword-wing player plane, which strikes by placing blades directly on a locked target
 * instead of firing shots. Update locks a collider of the allowed layers within maxDistance and
 * stretches a line sprite toward it. Every waitTime seconds it starts a coroutine that lands three
 * timed hits taken from attackSequence. OnSpawned, in the Main scene only, reads talent ranks from
 * Player.genius into range, rate, hammer size, heals and event hooks, while Init sets the sprite
 * and wing for Player.level and fills the damage tables. StopAttack and ReAttack pause and resume
 * by toggling the component, which halts Update.
 */
using UnityEngine;
using System.Collections;

public class PlaneKnife : Player {

    /// <summary>
    /// The current lock. When it is dropped it moves to cachedTarget, which SpawnBigSword falls
    /// back on.
    /// </summary>
    public Transform locketTarget;
    public Transform cachedTarget;
    public tk2dSlicedSprite line;
    public ShooterTrigger trigger;

    /// <summary>
    /// Per-level tables indexed by Player.level - 1, which InitShooters folds into finalDamages,
    /// one slot per blade type 1 to 4.
    /// </summary>
    private float[] damages = new float[]{110f, 110f, 120f, 140f, 150f};
    private float[] naiveDamages = new float[] { 0f, 30f, 50f, 70f, 90f };
    private float[] swordDamages = new float[] { 0f, 10f, 15f, 20f, 30f };
    private float[] sDelta = new float[] { 0f, 2f, 3f, 3f, 3f };
    private float[] hammerDamages = new float[] { 0f, 20f, 20f, 25f, 25f };
    private float[] hDelta = new float[] { 0f, 2f, 2f, 3f, 3f };
    private float[] finalDamages = new float[4];

    private float[] deltaDamages = new float[] { 4f, 4f, 6f, 6f, 8f };
    private float deltaTime;
    private float touchDeltaTime;
    /// <summary>
    /// Matches 1 / 1.8, the rate OnSpawned computes with genius[5] at zero.
    /// </summary>
    public float waitTime = 0.5555556f;

    /// <summary>
    /// A sequence value v picks knifeNames[v - 1]. Entries 4 and 5, the light sword and big sword,
    /// are used directly by index.
    /// </summary>
    private string[] knifeNames = new string[] { "knife1", "knife2", "knife3", "hammer", "lightSword", "bigSword" };

    private string[] spriteNames = new string[]{
        "未来-剑翼1",
        "未来-剑翼1",
        "未来-剑翼2",
        "未来-剑翼2",
        "未来-剑翼3"
    };

    private string[] wingNames = new string[]{
        "WingKnife1",
        "WingKnife1",
        "WingKnife2",
        "WingKnife2",
        "WingKnife2"
    };

    private Transform wing;
    private PathologicalGames.SpawnPool bulletPool {
        get { return PathologicalGames.PoolManager.Pools["Bullets"]; }
    }

    /// <summary>
    /// The radius both for finding a target and for letting go of one; OnSpawned sets it to 60 plus
    /// 5 per genius[4] rank.
    /// </summary>
    public float maxDistance = 60;
    // Use this for initialization
    protected override void OnSpawned() {
        base.OnSpawned();
        // Outside the Main scene the plane gets no talents or event hooks.
        if (!Application.loadedLevelName.Equals("Main")) {
            return;
        }
        // Each genius[1] rank adds 0.4 defence.
        hp.def = Player.genius[1] * 0.4f;
        if (Player.genius[7] > 0) {
            GameControl.instance.onDestoryBattery += OnGenius7;
        }
        if (Player.genius[9] > 0) {
            GameControl.instance.onDestoryBattery += OnGenius9;
            GameControl.instance.onDestoryPlane += HandleonDestoryPlane;
        }
        if (Player.genius[12] > 0) {
            GameControl.instance.onDestoryBattery += OnGenius12;
            bombCount = 0;
        }
        if (Player.genius[13] > 0) {
            // The shield talent starts locked behind an 8 s cooldown.
            GameControl.instance.cdManager.CoolDown(8);
            bombCount = 0;
        }
        if (Player.genius[10] > 0) {
            InvokeRepeating("SelfCure", 10, 10);
        }
        maxDistance = 60 + 5 * Player.genius[4];
        // The fire rate grows by 0.04 attacks per second per rank, so rank 5 gives 1 / 2 = 0.5 s
        // between attacks.
        waitTime = 1 / (1.8f + 0.04f * Player.genius[5]);
        // The hammer collider radius is 4 * hammerScale, so rank 3 gives a scale of 1.3 and a
        // radius of 5.2.
        hammerScale = 1.0f + 0.1f * Player.genius[6];
        cureValue = Player.genius[7];
        selfCureValue = Player.genius[10];
        lightSwordLevel = Player.genius[8];
        // The trigger is on only at rank exactly 1.
        this.trigger.enabled = Player.genius[11] == 1;
        // Disabling the component stops Update, so no lock or attack happens while rushing.
        base.enabled = !this.rushing;
        GameControl.instance.cdManager.SetIcon("knifeIcon");
        GameControl.instance.cdManager.SetPos(3);
    }
    /// <summary>
    /// With genius[12], two fingers do nothing here. With genius[13], a ready cooldown grants 3 s
    /// of invincibility and a Shield3 parented to the plane, and the 8 s cooldown restarts on every
    /// two-finger touch, ready or not. Otherwise the base behaviour runs.
    /// </summary>
    protected override void OnTwoFingerTouchDown() {
        UnityEngine.Debug.Log("down");
        if (Player.genius[12] > 0) return;
        if (Player.genius[13] > 0) {
            if (GameControl.instance.cdManager.isReady) {
                hp.statusEffects.SetInvincible(3f);
                Transform t = PathologicalGames.PoolManager.Pools["Bullets"].Spawn(PathologicalGames.PoolManager.Pools["Bullets"].prefabs["Shield3"]);
                t.parent = tran;
                t.localPosition = Vector3.zero;
            }
            GameControl.instance.cdManager.CoolDown(8f);
            return;
        }
        base.OnTwoFingerTouchDown();
    }

    void HandleonTwoFingerTouch() {
        this.touchDeltaTime += Time.deltaTime;
    }

    /// <summary>
    /// A hold longer than 10 s of accumulated frame time grants the same shield, and the counter is
    /// reset on every release.
    /// </summary>
    void HandleonTwoFingerTouchEnd() {
        if (this.touchDeltaTime > 10) {
            hp.statusEffects.SetInvincible(3);

            Transform t = PathologicalGames.PoolManager.Pools["Bullets"].Spawn(PathologicalGames.PoolManager.Pools["Bullets"].prefabs["Shield3"]);
            t.parent = tran;
            t.localPosition = Vector3.zero;
        }
        GameControl.instance.cdManager.Cancle();
        this.touchDeltaTime = 0;
    }

    void OnGenius7(int data) {
        hp.GetCure(cureValue);
    }

    void OnGenius9(int data) {
        SpawnBigSword();
    }

    void OnGenius12(int data) {
        GameControl.instance.tm.SetScale(0.5f, 3);
    }

    void HandleonDestoryPlane(int data) {
        SpawnBigSword();
    }

    protected override void OnDespawned() {
        base.OnDespawned();
        if (!Application.loadedLevelName.Equals("Main")) {
            return;
        }
        GameControl.instance.onDestoryBattery -= this.OnGenius7;
        GameControl.instance.onDestoryBattery -= this.OnGenius9;
        GameControl.instance.onDestoryPlane -= this.HandleonDestoryPlane;
        GameControl.instance.onDestoryBattery -= this.OnGenius12;
        TouchControl.onTwoFingerTouch -= this.HandleonTwoFingerTouch;
        TouchControl.onTwoFingerTouchEnd -= this.HandleonTwoFingerTouchEnd;
        GameControl.instance.cdManager.Cancle();
        CancelInvoke("SelfCure");
    }
    void SpawnBigSword() {
        // Skipped while item slot 4 is enabled in GameControl.
        if (GameControl.instance.enableItems[4]) {
            return;
        }
        // Falls back to the last dropped target; with neither there is nothing to strike.
        if (!locketTarget && !cachedTarget) {
            return;
        }
        Transform t = bulletPool.Spawn(bulletPool.prefabs[knifeNames[5]]);
        t.position = locketTarget ? locketTarget.position : cachedTarget.position;
        // Integer Random.Range gives a tilt of -135 to -46 degrees. Damage is 300 at rank 1 and
        // 125 more per further rank, for example 550 at rank 3.
        t.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(-135, -45));
        t.GetComponent<SimpleStar>().damage = 300 + (Player.genius[9] - 1) * 125;
    }

    void SelfCure() {
        hp.GetCure(selfCureValue);
    }

    public override void Init() {
        sprite.SetSprite(spriteNames[Player.level - 1]);
        sprite.MakePixelPerfect();
        if (wing) {
            PathologicalGames.PoolManager.Pools["FX"].Despawn(wing);
        }
        wing = PathologicalGames.PoolManager.Pools["FX"].Spawn(PathologicalGames.PoolManager.Pools["FX"].prefabs[wingNames[Player.level - 1]]);
        wing.parent = tran;
        wing.localPosition = Vector3.zero;
        InitShooters();
    }

    void Update() {
        if (locketTarget == null || !locketTarget.gameObject.activeInHierarchy) {
            // Locks onto a battery or rock in reach; in mode 1 the galaxy heart too. A target gone
            // from play is let go.
            int mask = Application.loadedLevelName.Equals("Main") && GameControl.instance.gameMode == 1 ? 1 << 11 | 1 << 12 : 1 << 11;
            Collider2D co = Physics2D.OverlapCircle(base.transform.position, maxDistance, mask);
            locketTarget = co ? co.transform : null;
        }
        if (locketTarget != null) {
            Vector3 pos = locketTarget.position;
            Vector3 delta = pos - base.transform.position;
            // Atan2(x, y) measures the angle clockwise from straight up, so negating it turns the
            // line toward the target; its length is the distance times 10.
            float angle = Mathf.Atan2(delta.x, delta.y) * Mathf.Rad2Deg;
            line.transform.eulerAngles = new Vector3(0, 0, -angle);
            line.dimensions = new Vector2(10, delta.magnitude * 10);
            // The lock is dropped when the target moves out of range, or when it is no longer
            // spawned in the Shooters or Bullets pool unless it is on layer 12. deltaTime restarts
            // so the next target waits a full interval.
            if (delta.magnitude > maxDistance || !(PathologicalGames.PoolManager.Pools["Shooters"].IsSpawned(locketTarget) || PathologicalGames.PoolManager.Pools["Bullets"].IsSpawned(locketTarget) || locketTarget.gameObject.layer == 12)) {
                line.dimensions = new Vector2(10, 0);
                cachedTarget = locketTarget;
                locketTarget = null;
                deltaTime = 0;
            }
            else {
                Attack();
            }
        }
    }

    void Attack() {
        // Frame time accumulates until it passes waitTime; any overshoot is discarded when the
        // count returns to zero.
        deltaTime += Time.deltaTime;
        if (deltaTime > waitTime) {
            deltaTime = 0;
            StartCoroutine(AttackCoroutine(locketTarget));
        }
    }

    IEnumerator AttackCoroutine(Transform target) {
        // This hp is the target's Health; when the target has none, it is treated as a
        // HeartOfGalaxy.
        Health hp = target.GetComponent<Health>();
        // Successive calls alternate between slots 0 to 2 and slots 3 to 5 of attackSequence.
        int index = attackFlag ? 3 : 0;
        attackFlag = !attackFlag;
        for (int i = 0; i < 3; ++i) {
            Transform t;
            // A zero slot spawns nothing and plays no sound. The hammer deals its damage through
            // the spawned SimpleStar and its scaled collider, while for the other blades the
            // damage is applied straight to the target.
            if (attackSequence[index] != 0) {
                t = SpawnKnife(knifeNames[attackSequence[index] - 1], target);
                if (attackSequence[index] == 4) {
                    SimpleStar s = t.GetComponent<SimpleStar>();
                    s.damage = GetKnifeDamage(4);
                    ((CircleCollider2D)s.collider2D).radius = 4 * this.hammerScale;
                }
                else if (hp) {
                    hp.GetDamage(GetKnifeDamage(attackSequence[index]));
                }
                else {
                    target.GetComponent<HeartOfGalaxy>().GetHurt(GetKnifeDamage(attackSequence[index]), tran.position);
                }
            }
            switch (attackSequence[index]) {
            case 1:
                MediaPlayer.PlaySound("剑翼主剑刃的音效");
                break;
            case 2:
            case 3:
                MediaPlayer.PlaySound("剑翼副剑刃的音效");
                break;
            case 4:
                MediaPlayer.PlaySound("剑翼-光锤");
                break;
            case 5:
                MediaPlayer.PlaySound("剑翼主剑刃的音效");
                break;
            case 6:
                MediaPlayer.PlaySound("swordWing-1");
                break;
            }
            index++;
            yield return new WaitForSeconds(0.1f);
        }
        // attackFlag is true here after a first-half volley, so every other attack has a
        // one-in-three chance of a light sword strike dealing 100 per genius[8] rank.
        if (attackFlag && lightSwordLevel > 0) {
            if (UnityEngine.Random.Range(0f, 1f) < 0.33f) {
                Transform light = SpawnKnife(knifeNames[4], target);
                if (hp) {
                    hp.GetDamage(100 * lightSwordLevel);
                }
                else {
                    target.GetComponent<HeartOfGalaxy>().GetHurt(100 * lightSwordLevel, tran.position);
                }
            }
        }
    }

    float GetKnifeDamage(int type) {
        return finalDamages[type - 1];
    }

    float hammerScale;
    float cureValue;
    float selfCureValue;


    /// <summary>
    /// Two volleys of three slots. For example, level 1 gives {1,0,0,1,0,0}, and level 2 or higher
    /// with genius[3] gives {1,2,2,1,4,4}.
    /// </summary>
    int[] attackSequence;
    int lightSwordLevel;
    bool attackFlag;

    Transform SpawnKnife(string name, Transform target) {
        Transform t = bulletPool.Spawn(bulletPool.prefabs[name]);
        // Casting to Vector2 puts the blade at z 0 over the target, and every blade but the hammer
        // gets a random whole-degree rotation.
        t.position = (Vector2)target.position;
        if (name != "hammer") {
            t.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
        }
        return t;
    }
    void InitShooters() {
        // Blade 1 grows with genius[0]: level 2 at rank 2 gives 110 + 2 * 4 = 118.
        finalDamages[0] = damages[Player.level - 1] + Player.genius[0] * deltaDamages[Player.level - 1];
        finalDamages[1] = naiveDamages[Player.level - 1];
        finalDamages[2] = swordDamages[Player.level - 1] + sDelta[Player.level - 1] * Player.genius[2];
        finalDamages[3] = hammerDamages[Player.level - 1] + hDelta[Player.level - 1] * Player.genius[3];
        attackSequence = new int[6];
        attackSequence[0] = attackSequence[3] = 1;
        if (Player.level > 1) {
            attackSequence[1] = attackSequence[2] = 2;
            if (Player.genius[2] > 0) {
                attackSequence[4] = attackSequence[5] = 3;
            }
            // Checked after the sword talent, so genius[3] replaces the sword slots with hammers.
            if (Player.genius[3] > 0) {
                attackSequence[4] = attackSequence[5] = 4;
            }
        }
	}

	public override void StopAttack(float duration) {
        // Disabling stops Update, so the lock and attacks pause while the line collapses and the
        // interval count restarts. Only the latest pending ReAttack survives.
        base.enabled = false;
        line.dimensions = new Vector2(10, 0);
        deltaTime = 0;
        CancelInvoke("ReAttack");
		Invoke("ReAttack", duration);
	}

	public override void ReAttack() {
		base.enabled = true;
	}
}
