/*
 * Sets damage by hit layer, 500 on layer 10 and 9999 on layer 11, before the base hit handling.
 */
using UnityEngine;

public class SuperBullet : SimpleBullet {

	protected override void OnHit(Collider2D hit)
	{
		switch(hit.gameObject.layer){
		case 10:
			damage = 500;
			break;
		case 11:
			damage = 9999;
			break;
		}
		base.OnHit(hit);
	}
}
