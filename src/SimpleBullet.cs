/*
 * The base pooled bullet. After an optional delay it moves along its local up each frame and
 * despawns once it passes distance, life or the alive box; otherwise it tests a circle overlap
 * against a mask chosen at spawn. On a hit it damages any Health, reports kills through two
 * events, updates player-hit statistics and spawns an optional FX before despawning. Subclasses
 * extend the spawn, despawn and hit hooks.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleBullet : MonoBehaviour
{
	public delegate void BulletEvent(Transform target);

	public event BulletEvent onKillTarget;
	public event BulletEvent onKillTarget2;

	public float radius = 1;
	public float damage = 10;
	public float speed = 60;

	public float distance = 100;

	public tk2dSprite sprite;
	
	public static string[] bulletSprites={
		"散发子弹"
		,"散发子弹"
		,"单发子弹1"//2
		,"散弹"
		,"单发子弹4"
		,"散发子弹2"
		,"散发子弹"							
		,"母弹"
		,"单发子弹1"
		,"雷弹"
		,"散弹"
		,"单发子弹2"
		,"单发子弹1"
		,"散发子弹"
		,"flowerAssistantPB-1"
		,"子弹1"
		,"子弹2"
		,"子弹3"
		,"子弹4"
		,"子弹5"
		,"flowerWingBullet-4"//20
		,"导弹6"
		,"bomb-bulletRain-1"
		,"bomb-bulletRain-2"
		,"bomb-bulletRain-3"
		,"bomb-bulletRain-4"
		,"meteorolite-4"
		,"meteorolite-2"
		,"meteorolite-1"
		,"meteorolite-3"
		,"单发子弹3"
	};

	public string targetTag;

	public float delay=0;
	public bool countHit;

	int _hitId;
	/// <summary>
	/// Setting hitId also sets the sprite to bulletSprites[value], so the value must be a valid
	/// index and sprite must already be assigned.
	/// </summary>
	public int hitId
	{
		get
		{
			return _hitId;
		}
		set
		{
			_hitId=value;
			sprite.SetSprite(bulletSprites[_hitId]);
		}
	}
	
	public float aliveWidth = 35;
	public float aliveHeight = 60;

	public float life = 5f;
	float deltaDistance;
	float deltaLifetime;


	public string hitFXName=string.Empty;
	

	public bool onlyHitShooter;

	public Acceleration acceleration;

	protected SpawnPool bulletPool;
	protected string poolName="Bullets";
	protected Transform tran;

	/// <summary>
	/// The layer is cached here so that OnSpawned can restore it after CanBeHitMeteorite has
	/// changed it.
	/// </summary>
	void Awake()
	{
		tran=transform;
		cachedLayer = gameObject.layer;
	}

	/// <summary>
	/// The pool is looked up in Start, so bulletPool stays unset until this object's Start has run.
	/// </summary>
	void Start()
	{
		bulletPool = PoolManager.Pools[poolName];
	}
	
	/// <summary>
	/// With room for one collider, at most one target is hit per frame.
	/// </summary>
	Collider2D[] hits = new Collider2D[1];
	
	int hitCount;
	
	LayerMask mask;

	protected virtual void OnSpawned()
	{
		deltaDistance = 0;
		deltaLifetime = 0;

		// The mask is chosen from targetTag, onlyHitShooter then overrides it, and in the Main
		// scene game mode 1 ORs in one more bit.
		if(targetTag=="Player")
		{
			mask=8704;
		}
		else
		{
			mask=11264;
		}
		
		if(onlyHitShooter)
		{
			mask=10240;	
		}
		
		if (Application.loadedLevelName.Equals ("Main")) 
		{
			if (GameControl.instance.gameMode == 1) 
			{
				mask |= 4096;
			}
		}

		gameObject.layer = cachedLayer;
	}

	int cachedLayer;

	/// <summary>
	/// Replaces the mask and layer until the next spawn restores the cached layer and recomputes
	/// the mask.
	/// </summary>
	public void CanBeHitMeteorite()
	{
		mask=512;
		gameObject.layer=13;
	}

	/// <summary>
	/// Resets speed, delay, hit counting, both events and the hit FX, so a reused bullet does not
	/// inherit its last setup.
	/// </summary>
	protected virtual void OnDespawned()
	{
		speed=60f;
		delay=0;

		countHit=false;

		onKillTarget=null;
		onKillTarget2=null;

		hitFXName=string.Empty;
	}

	void Update()
	{
		// Lifetime keeps counting during the delay, so life includes it; for example, delay 1 with
		// life 5 gives about 4 seconds of travel.
		deltaLifetime+=Time.deltaTime;
		if(deltaLifetime<=delay)
				return;

		deltaDistance+=speed*Time.deltaTime;
		tran.Translate(Vector3.up*speed*Time.deltaTime);

		// The checks are chained, so at most one despawn happens per frame, and the overlap test
		// runs only while the bullet is still within its limits.
		if (deltaDistance > distance)
		{
			bulletPool.Despawn(tran);
		}
		else if(deltaLifetime>life)
		{
			bulletPool.Despawn(tran);
		}
		else if (tran.position.x > aliveWidth || tran.position.x < -aliveWidth || tran.position.y > aliveHeight || tran.position.y < -aliveHeight)
		{
			bulletPool.Despawn(tran);
		}
		else
		{
			// The radius scales with the x scale; for example, radius 1 at a scale of 2 tests 2
			// units.
			hitCount = Physics2D.OverlapCircleNonAlloc(tran.position, radius*tran.localScale.x, hits, mask.value);

			if (hitCount > 0)
			{
				OnHit(hits[0]);
			}
		}
	}

	void OnKillTargetEvent(Transform target)
	{
		if (onKillTarget != null)
		{
			onKillTarget(target);
		}
		if (onKillTarget2 != null)
		{
			onKillTarget2(target);
		}
	}

	Health hp;

	protected virtual void OnHit(Collider2D hit)
	{
		// Outside the Main scene, a hit only despawns the bullet.
		if (!Application.loadedLevelName.Equals ("Main"))
		{
			bulletPool.Despawn(tran);
			return;
		}
		
		hp = hit.transform.GetComponent<Health>();
		
		if (hp)
		{
			hp.GetDamage(damage);
			
			// Kill events fire only when the value reads exactly zero after the damage is applied.
			if (hp.value == 0)
			{
				OnKillTargetEvent(hit.transform);
			}
		}

		// An Enemy-targeting bullet that touches layer 12 calls GetHurt, so the object it hit
		// needs a HeartOfGalaxy component.
		if (targetTag == "Enemy" && hit.transform.gameObject.layer==12)
		{
			hit.transform.GetComponent<HeartOfGalaxy>().GetHurt(damage,tran.position);
		}

		if (hit.gameObject == GameControl.instance.player)
		{
			// The clamp goes through the setter, so it also switches the sprite; ids above 14 are
			// counted as 14.
			if(hitId>14)
			{
				hitId=14;
			}
			GameControl.instance.enemyHits[hitId]++;
			GameControl.instance.lastHitId=hitId;
		}
		
		if(countHit)
		{
			GameControl.instance.hitCount++;
		}

		if(hitFXName.Length>0)
		{
			Transform fx=PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[hitFXName]);
			if(fx)
			{
				fx.position=tran.position;
			}
		}
		// The bullet is always despawned after a hit, so each bullet hits at most once.
		bulletPool.Despawn(tran);
	}	
}
