/*
 * Drives one timed shower of pooled meteorites. A caller picks a wave array from argsList and
 * passes one of its MeteoriteSpawnArgs entries to StartSpawn, which repeats Spawn every interval
 * and schedules Disappear after duration. Each Spawn takes a meteorite from the Bullets pool,
 * places it in a randomly chosen column along the top and copies the entry's settings into it.
 * Disappear returns this spawner to the Items pool, and OnDespawned then cancels both pending
 * invokes, so the shower stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeteoriteSpawner : MonoBehaviour {

    public Transform spawnPoint;
    public bool notify;

    private MeteoriteSpawnArgs args;

    private Transform meteoriteTran;
    private Meteorite meteorite;
    private PathologicalGames.SpawnPool bulletPool;

    /// <summary>
    /// One row of a wave table. For example, wave1[0] spawns type 1 meteorites every 1.5 s for 12
    /// s, each with 600 hp, 40 damage, a spin between 0 and 3 and a speed between 12 and 24.
    /// </summary>
    public class MeteoriteSpawnArgs {
        public int type;
        public float angleSpeed;
        public int fxName;
        public float interval;
        public float limitSpeed;
        public float maxSpeed;
        public float space;
        public float duration;
        public float hp;
        public float damage;
        public float direction;
        public MeteoriteSpawnArgs(int type, float angleSpeed, int fxName, float interval, float limitSpeed, float maxSpeed, float space, float duration, float hp, float damage, float direction) {
            this.type = type;
            this.angleSpeed = angleSpeed;
            this.fxName = fxName;
            this.interval = interval;
            this.limitSpeed = limitSpeed;
            this.maxSpeed = maxSpeed;
            this.space = space;
            this.duration = duration;
            this.hp = hp;
            this.damage = damage;
            this.direction = direction;
        }
    }

    private static MeteoriteSpawnArgs[] wave1 = new MeteoriteSpawnArgs[]{
        new MeteoriteSpawnArgs(1, 3,0,1.5f,12,24,0.2f,12,600,40, 0),
        new MeteoriteSpawnArgs(3, 0,4,0.6f,42,60,0.1f,12,200,20, 0),
    };

    private static MeteoriteSpawnArgs[] wave2 = new MeteoriteSpawnArgs[]{
        new MeteoriteSpawnArgs(1, 3,0,1.5f,12,24,0.2f,12,500,40, 0),
        new MeteoriteSpawnArgs(3, 0,4,1,42,60,0.1f,12,200,20, 0),
        new MeteoriteSpawnArgs(4, 0,2,0.6f,72,96,0.05f, 12, 100, 10, 0),
    };

    private static MeteoriteSpawnArgs[] wave3 = new MeteoriteSpawnArgs[]{
        new MeteoriteSpawnArgs(3, 3,3,0.6f,42,60,0.1f,12,200,40, 0),
        new MeteoriteSpawnArgs(2, 0,2,0.4f,72,96,0.05f, 12, 100, 15, 0),
        new MeteoriteSpawnArgs(4, 0,1,1.6f,120,120,0.05f, 12, 150, 20, 0),
    };

    private static MeteoriteSpawnArgs[] wave4 = new MeteoriteSpawnArgs[]{
        new MeteoriteSpawnArgs(3, 0,4,0.8f,48,66,0.1f,12,200,20, 35),
        new MeteoriteSpawnArgs(2, 0,2,0.5f,84,108,0.1f,12,100,15, 35),
        new MeteoriteSpawnArgs(4, 0,1,1.6f,108,132,0.05f,12,150,20, 35),
    };

    private static MeteoriteSpawnArgs[] wave5 = new MeteoriteSpawnArgs[]{
        new MeteoriteSpawnArgs(1, 3,0,1,24,42,0.1f,16,5000,30, 0),
        new MeteoriteSpawnArgs(4, 0,1,0.067f,108,132,0.05f,16,150,10, 35),
    };

    private static MeteoriteSpawnArgs[] wave6 = new MeteoriteSpawnArgs[]{
        new MeteoriteSpawnArgs(3, 0,3,0.6f,84,108,0.1f,12,150,20, 35),
        new MeteoriteSpawnArgs(2,0,4,0.6f, 42, 60, 0.1f, 12, 200, 20, 35),
    };

    /// <summary>
    /// Built on the first read of argsList, with index 0 to 5 holding wave1 to wave6. Its entries
    /// are the same objects as in the static arrays, and the reference checks in Spawn rely on
    /// that.
    /// </summary>
    public static List<MeteoriteSpawnArgs[]> _argsList;

    public static List<MeteoriteSpawnArgs[]> argsList {
        get {
            if (_argsList == null) {
                _argsList = new List<MeteoriteSpawnArgs[]>();
                _argsList.Add(wave1);
                _argsList.Add(wave2);
                _argsList.Add(wave3);
                _argsList.Add(wave4);
                _argsList.Add(wave5);
                _argsList.Add(wave6);
            }
            return _argsList;
        }
    }

    public void StartSpawn(MeteoriteSpawnArgs args) {
        this.args = args;
        // With a zero start delay the first meteorite comes at once, and later ones follow every
        // interval seconds until Disappear.
        InvokeRepeating("Spawn", 0, args.interval);
        Invoke("Disappear", args.duration);
        this.bulletPool = PathologicalGames.PoolManager.Pools["Bullets"];
    }

    void OnDespawned() {
        CancelInvoke("Spawn");
        CancelInvoke("Disappear");
    }

    void Disappear() {
        PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);
        // Only spawners with notify set report the end of the shower to GameControl.
        if (notify) {
            GameControl.instance.MeteoriteFinished();
        }
    }

    void Spawn() {

        meteoriteTran = bulletPool.Spawn(bulletPool.prefabs["Meteorite"]);
        // The spawner's z rotation is set from direction before spawnPoint is read, and the
        // meteorite copies spawnPoint's world angles; several later entries use 35.
        transform.eulerAngles = new Vector3(0, 0, args.direction);
        // The x coordinate snaps to a column. A whole number k from 0 up to about 1/space is
        // drawn, giving x = -35 + 70 * space * k, so with space 0.2 the columns sit 14 units apart
        // between -35 and 35. The y coordinate is fixed at 60.
        this.spawnPoint.localPosition = new Vector3(-35 + 70 * args.space * UnityEngine.Random.Range(0, (int)((1 / args.space) + 1)), 60);
        meteoriteTran.position = spawnPoint.position;
        meteoriteTran.eulerAngles = spawnPoint.eulerAngles;
        meteorite = meteoriteTran.GetComponent<Meteorite>();
        meteorite.type = args.type;
        meteorite.angleSpeed = Random.Range(0, args.angleSpeed);
        meteorite.fxName = args.fxName;
        meteorite.speed = Random.Range(args.limitSpeed, args.maxSpeed);

        meteorite.hp = args.hp;
        meteorite.damage = args.damage;
        meteorite.Init();
        // This is a reference comparison, so only the exact wave5 entries get these extras: the
        // first gets CanBeHitMeteorite called on its bullet, and the second uses the
        // MeteoriteExplode hit effect.
        if (args == wave5[0]) {
            Debug.Log("canbehitmeteorite");
            meteorite.sb.CanBeHitMeteorite();
        }
        if (args == wave5[1]) {
            meteorite.sb.hitFXName = "MeteoriteExplode";
        }
    }

}
