/*
 * Each frame a circle is cast along the up axis to find hits, a sliced sprite is sized as the
 * beam, and Health on hit objects is damaged at most once per waitTime. AnimateOn and AnimateOff
 * start a width animation run in Update: state 1 grows thin, state 2 widens to full, and state 3
 * narrows and then deactivates the object. Without castAll only the nearest hit counts and the
 * beam is cut at it; with castAll every hit is damaged and the hits after the first get pooled
 * effects.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleLaser : MonoBehaviour 
{
	public tk2dSlicedSprite sprite;
	public float width;
	public float length;
	public string targetTag;
	public float damage;
	public bool castAll;
	public string fxName;

	public float waitTime = 0.1f;

	Transform tran;
	LayerMask mask;
	RaycastHit2D[] hits = new RaycastHit2D[10];
	RaycastHit2D hit;
	int hitCount;
	public int hitId;
	float deltaTime;
	Health hp;
	float distance;
	public ParticleSystem ps;
	Transform[] hitFxs = new Transform[10];
	//虚光	
	float animateTime = 1.5f;
	float time1 = 0.8f;
	float time2 = 0.2f;
	float time3 = 0.3f;
	float nowAnimateTime = 2;
	float nowWidth;
	bool forward;
	int state = 0;
	SpawnPool _fxPool;
	SpawnPool fxPool
	{
		get{
			if(_fxPool == null)
				_fxPool = PoolManager.Pools["FX"];
			return _fxPool;
		}
	}

	void Start ()
	{
		tran = transform;
		
		if(targetTag == "Player")
		{
			// Layer masks are picked by targetTag; layer 12 is added only in Main when gameMode is
			// 1.
			mask = 1 << 9;
		}	
		else
		{
			mask =  1 << 10 | 1 << 11 | 1 << 13;
		}
		if (Application.loadedLevelName.Equals ("Main") && GameControl.instance.gameMode == 1) {
			mask = mask | 1 << 12;
		}
		nowWidth = width;
	}

	void OnDespawned()
	{
		damage = 0;
		if(Application.loadedLevelName == "Main"){
			for(int i = 1; i < hitFxs.Length; i++){
				if(fxPool.IsSpawned(hitFxs[i])){
					fxPool.Despawn(hitFxs[i]);
				}
			}
		}
	}

	void Update()
	{
		// Sprite sizes are ten times physics units, so the radius is width/20 and the range is
		// length/10; for example, width 20 and length 300 give radius 1 and range 30.
		hitCount = Physics2D.CircleCastNonAlloc(tran.position, width/20, tran.up, hits, length/10, mask.value);
		if(hitCount > 0){
			OnHit(hits, hitCount);
		}
		else{
			if(sprite){
				sprite.dimensions = new Vector2(nowWidth, length); 
			}
			// Setting the timer to waitTime means the first frame of a new contact pushes it past
			// waitTime, so damage lands at once.
			deltaTime = waitTime;
			if(ps){
				// With no hit, the particle system is parked at world (0, 80) and stops emitting.
				ps.transform.position = new Vector3(0, 80);
				ps.enableEmission = false;
			}
			// Effects left from earlier hits are returned to the pool.
			for(int i = 1; i < hitFxs.Length; i++){
				if(fxPool.IsSpawned(hitFxs[i])){
					fxPool.Despawn(hitFxs[i]);
				}
			}
		}
		//动画
		switch(state){
		case 1:
			if(nowAnimateTime < animateTime){
				nowAnimateTime += Time.deltaTime;
				nowWidth = Mathf.Lerp(0, width * 0.1f, nowAnimateTime / animateTime);
				sprite.dimensions = new Vector2(nowWidth, length);
			}
			else{
				state = 2;
				nowAnimateTime = 0;
				animateTime = time2;

			}
			break;
		case 2:
			if(nowAnimateTime < animateTime){
				nowAnimateTime += Time.deltaTime;
				nowWidth = Mathf.Lerp(width * 0.2f, width, nowAnimateTime / animateTime);
				sprite.dimensions = new Vector2(nowWidth, length);
			}
			else{
				state = 0;
			}
			break;
		// When this phase finishes, the object deactivates; nothing else is reset here.
		case 3:
			if(nowAnimateTime < animateTime){
				nowAnimateTime += Time.deltaTime;
				nowWidth = Mathf.Lerp(width, width * 0.3f, nowAnimateTime / animateTime);
				sprite.dimensions = new Vector2(nowWidth, length);
			}
			else{
				state = 0;
				Disappear();
			}
			break;
		}
	}

	public void AnimateOn(){
		nowWidth = 0;
		nowAnimateTime = 0;
		animateTime = time1;
		state = 1;
		gameObject.SetActive(true);
		sprite.dimensions = new Vector2(nowWidth, length);
	}

	public void AnimateOff(){
		nowWidth = width;
		nowAnimateTime = 0;
		animateTime = time3;
		state = 3;
		sprite.dimensions = new Vector2(nowWidth, length);
	}

	void Disappear(){
		gameObject.SetActive(false);
	}

	void OnHit(RaycastHit2D[] hits, int hitCount)
	{
		// Converted back into sprite units to match the beam length.
		distance = 10 * Vector2.Distance(tran.position, hits[0].point);
		if(!castAll){
			hitCount = 1;
			// The clamp keeps the beam between width and full length, so it stops at the nearest
			// hit; setting hitCount to 1 limits the damage loop below to that hit.
			sprite.dimensions = new Vector2(nowWidth, Mathf.Clamp(distance, width, length));
		}
		else if(fxName.Length > 0){
			// The first hit gets no effect; each later hit reuses or spawns one, moved along the
			// beam's local y to that hit's height.
			for(int i = 1; i < hitCount; i++){
				if(!fxPool.IsSpawned(hitFxs[i])){
					hitFxs[i] = fxPool.Spawn(fxPool.prefabs[fxName]);
					hitFxs[i].parent = tran;
				}
				hitFxs[i].localPosition = new Vector3(0, hits[i].point.y - tran.position.y);
			}
			// When fewer hits are found than before, the surplus effects are despawned.
			for(int i = hitCount; i < hitFxs.Length; i++){
				if(fxPool.IsSpawned(hitFxs[i])){
					fxPool.Despawn(hitFxs[i]);
				}
			}
		}
		if(ps){
			ps.transform.localPosition = new Vector3(0, distance/10);
			ps.enableEmission = true;
		}
		//动画
		if(nowAnimateTime < animateTime)
			return;
		deltaTime += Time.deltaTime;
		if(deltaTime > waitTime)
		{
			deltaTime = 0;
			// In Main, a hit on the player is tallied under hitId.
			if(Application.loadedLevelName.Equals("Main") && hits[0].transform.gameObject == GameControl.instance.player)
			{
				GameControl.instance.enemyHits[hitId] ++;
				GameControl.instance.lastHitId = hitId;
			}

			for(int i = 0;  i < hitCount; i++)
			{
				hp = hits[i].transform.GetComponent<Health>();
				if(hp){
					hp.GetDamage(damage);
				}
				// Objects on layer 12 also receive GetHurt at the hit point, but only when the
				// beam targets Enemy.
				if(targetTag == "Enemy" && hits[i].transform.gameObject.layer == 12){
					hits[i].transform.GetComponent<HeartOfGalaxy>().GetHurt(damage, hits[i].point);
				}
			}
		}
	}
}
