/*
 * Damages any Health whose collider enters the trigger, and deactivates itself duration seconds
 * after each enable.
 */
using UnityEngine;

public class SimpleKnife : MonoBehaviour
{
	public float damage;
	public float duration;

	void OnTriggerEnter2D(Collider2D co){
		Debug.Log("knife hit: " + co.name);
		Health hp = co.GetComponent<Health>();
		if(hp){
			hp.GetDamage(damage);
		}
	}

	void OnEnable(){
		Invoke("Disappear", duration);
	}

	void Disappear(){
		gameObject.SetActive(false);
	}
}
