/*
 * Lowers def by 10 on each object tagged Enemy that carries a Health component and enters this
 * trigger.
 */
using UnityEngine;

public class KnifeRed : MonoBehaviour
{
	private Health hp;

	void OnTriggerEnter2D(Collider2D co)
	{
		if (co.tag != "Enemy")
			return;

		hp = co.GetComponent<Health>();
		if(hp)
		{
			hp.def -= 10;
		}

	}	
}
