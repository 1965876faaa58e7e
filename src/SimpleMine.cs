/*
 * Pooled hazard that damages the player while within radius, once per rate seconds of continuous
 * presence, and despawns to the Bullets pool duration seconds after spawn.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleMine : MonoBehaviour {

	public float duration;
	public float radius;
	public float rate;
	public float damage;
	public int hitId;

	Transform tran;
	float deltaTime;

	Transform target { get{ return GameControl.instance.player.transform; } }

	void Start(){
		tran = transform;
	}

	void OnSpawned(){
		Invoke("Disappear", duration);
	}

	void Update(){
		if(Vector2.Distance(tran.position, target.position) <= radius){
			OnHit();
		}
		else
			deltaTime = 0;
	}

	void OnHit(){
		deltaTime += Time.deltaTime;
		// Leaving the radius resets the timer in Update; with a rate of 0.5, the first damage
		// lands just after half a second inside.
		if(deltaTime > rate){
			deltaTime = 0;
			GameControl.instance.enemyHits[hitId] ++;
			GameControl.instance.lastHitId = hitId;
			Health hp = target.GetComponent<Health>();
			if(hp){
				hp.GetDamage(damage);
			}
		}
	}

	void Disappear(){
		PoolManager.Pools["Bullets"].Despawn(transform);
	}
}
