/*
 * Short-lived pooled hit area: its collider is on for attackTime seconds after spawn, damaging any
 * non-Player collider that enters, and the object is despawned after duration.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleStar : MonoBehaviour {
	
	public float damage;
	public float duration = 0.1f;
	public float attackTime = 0.1f;

	void OnTriggerEnter2D(Collider2D co) {
		if(co.tag == "Player")
			return;
		Health hp = co.GetComponent<Health>();
		if(hp){
			hp.GetDamage(damage);
		}

		// Layer 12 objects also get GetHurt at the star's own position.
		if(co.transform.gameObject.layer == 12){
			co.transform.GetComponent<HeartOfGalaxy>().GetHurt(damage, transform.position);
		}
	}

	void OnSpawned(){
		collider2D.enabled = true;
		Invoke("Disappear", duration);
		Invoke("DontAttack", attackTime);
	}

	void DontAttack(){
		collider2D.enabled = false;

	}

	void Disappear(){
		PoolManager.Pools["Bullets"].Despawn(transform);
	}
}
