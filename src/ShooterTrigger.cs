/*
 * Each frame, looks for a collider on mask within radius. While one is found, the missile shooter
 * targets it and is started once; otherwise it is stopped and untargeted.
 */
using UnityEngine;

public class ShooterTrigger : MonoBehaviour
{
	public MissileShooter
		shooter;
		
	public float
		radius;
		
	private Transform
		tran;
		
	private Collider2D
		co;
		
	private SimpleShooter
		ss;
		
	private bool
		shooting;
		
	private LayerMask
		mask = 0x2800;
	
	void Awake()
	{
		tran = transform;
	}
	
	void Update()
	{
		co = Physics2D.OverlapCircle(tran.position, radius, mask);
		if(co)
		{
			if(!shooting)
			{
				shooter.StartShoot();
				shooting = true;
			}
			shooter.target = co.transform;
		}
		else
		{
			// StopShoot is called on every frame with no collider, not only on the change.
			shooter.StopShoot();
			shooting = false;
			shooter.target = null;
		}
	}
}
