/*
 * Base turret attached to an Enemy. It links a Health to scoring, item drops and removal from the
 * Shooters pool, and drives a firing loop that subclasses replace. StartShoot or StartShootNow
 * cancels any pending Invoke and runs InitPara, then calls Shoot after 1 s or at once; each Shoot
 * schedules the next. Pool spawn and despawn hook and unhook the death handler and reset per-spawn
 * bonuses.
 */
using PathologicalGames;
using UnityEngine;

public class SimpleShooter : MonoBehaviour 
{
    public float speed = 60;
    public float interval = 0.2f;
    public float scale = 1f;
    public Health hp;
    public float damage;
    public Transform shootPoint;
    public string bulletName;
    public float waitTime;
    public bool countHit = false;
    public string hitFXName;
    public Enemy mainPlane;
    public int score;
    public int index;
    public int bulletId;
    public float damageAddition;
    public float speedAddition;
    public float hpAddition;
    public SoundTrigger soundTrigger;

    protected Transform tran;

    protected SpawnPool bulletPool { get { return PoolManager.Pools["Bullets"]; } }

    void Awake()
    {
        tran = transform;
    }

    /// <summary>
    /// The handler is added only in the Main scene. OnDespawned removes it, so a reused shooter
    /// never reports one death twice.
    /// </summary>
    void OnSpawned()
    {
        if (!Application.loadedLevelName.Equals("Main"))
            return;
        if (hp)
        {
            hp.onDead += OnDead;
        }
    }

    void OnDead(Health hp)
    {
        if (!Application.loadedLevelName.Equals("Main"))
            return;
        // Only a shooter that is still spawned is scored and despawned, so a repeated death event
        // counts once.
        if (PoolManager.Pools["Shooters"].IsSpawned(tran))
        {
            GameControl.instance.score += score;
            PoolManager.Pools["Shooters"].Despawn(tran);
            mainPlane.LostShooter(tran);
            GameControl.instance.destroyBatteryCount++;
            if (GameControl.instance.gameMode != 4)
            {
                GameControl.instance.SpawnExpItem(tran);
                GameControl.instance.SpawnHPItem(tran);
                GameControl.instance.SpawnBombItem(tran);
            }
        }
    }

    protected virtual void OnDespawned()
    {
        if (hp)
        {
            hp.onDead -= OnDead;
        }
        if (Application.loadedLevelName.Equals("Main"))
        {
            GameControl.instance.DestroyBattery(this.gameObject);
        }
        StopShoot();
        countHit = false;
        scale = 1;
        // Bonuses are cleared because InitPara and the bullets apply them again after the next
        // spawn.
        damageAddition = 0f;
        speedAddition = 0f;
        hpAddition = 0f;
    }

    public void StopShoot()
    {
        // Only a pending Invoke of Shoot is cancelled; coroutines started by subclasses are not
        // stopped here.
        CancelInvoke("Shoot");
    }

    public void StartShoot()
    {
        StopShoot();
        InitPara();
        Invoke("Shoot", 1f);
    }

    public void StartShootNow()
    {
        StopShoot();
        InitPara();
        Shoot();
    }

    protected virtual void InitPara()
    {
        if (hp)
        {
             // For example, maxHP 100 with hpAddition 0.5 becomes 150, and the health is refilled
             // to it.
             hp.maxHP *= (1 + hpAddition);
             hp.value = hp.maxHP;
        }
        if (shootPoint != null)
        {
            shootPoint.position = new Vector3(shootPoint.position.x, shootPoint.position.y, 0);
        }
    }

    protected virtual void Shoot()
    {
        Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = tran.position;
        bullet.eulerAngles = tran.eulerAngles;
        bullet.localScale = new Vector3(scale, scale, 1);
        SimpleBullet sb = bullet.GetComponent<SimpleBullet>();
        sb.damage = damage;
        sb.speed = speed;
        sb.countHit = countHit;
        sb.hitFXName = hitFXName;
        sb.hitId = bulletId;
        if (soundTrigger)
        {
            soundTrigger.Trig();
        }
        Invoke("Shoot", waitTime);
    }

    public void LookAtTarget(Transform target)
    {
        // The cast to Vector2 drops z, so the turn stays in the XY plane, with the up axis
        // pointing at the target.
        tran.up = (Vector2)(target.position - tran.position);
    }

    protected void LookAtPlayer()
    {
        LookAtTarget(GameControl.instance.player.transform);
    }

    protected float GetAngle(Vector3 target)
    {
        Vector3 tarDir = target - tran.position;
        // Returns degrees about z, with 0 pointing along +y: a target straight to the right gives
        // atan2(1, 0) = 90, returned as -90.
        float angle = -(Mathf.Atan2(tarDir.x, tarDir.y) * Mathf.Rad2Deg);
        return angle;
    }
}
