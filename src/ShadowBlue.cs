/*
 * Shadow plane that flies to the player, then orbits as a child of the player's transform,
 * sweeping back and forth over a 220-degree arc at radius. Update runs three states in order:
 * Trace closes the distance, Match attaches and picks a start angle, and Patrol advances the
 * angle. Genius slots set its lifetime, a one-frame-delayed heal of the main plane and an optional
 * repeating shield.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ShadowBlue : ShadowPlane
{
	public bool
		forward;
	
	public float
		nowAngle;
		
	public float
		radius = 10;
		
	protected Transform
		target;
		
	protected State
		state;
		
	private Transform
		myShield;
		
	protected SpawnPool
		bulletPool;
	
	protected override void OnSpawned()
	{
		// Set before base.OnSpawned, which schedules Disappear with duration; genius 5 gives 9 s.
		duration = 6 + PlayerData.Instance.GetUseGenius(4)*0.6f;
		base.OnSpawned();
		state = State.Trace;
		bulletPool = PoolManager.Pools["Bullets"];
		target = GameControl.instance.player.transform;
		
		StartCoroutine(DelayOneFrame());
		if(PlayerData.Instance.GetUseGenius(13) > 0)	InvokeRepeating("SpawnShield", 2, 4.5f);
	}
	
	IEnumerator DelayOneFrame()
	{
		// Heals mainPlane by twice genius slot 10 one frame after spawn; slot 3 heals 6.
		yield return null;
		mainPlane.hp.GetCure(PlayerData.Instance.GetUseGenius(10)*2);
	}
	
	protected override void OnDespawned()
	{
		base.OnDespawned();
		CancelInvoke("SpawnShield");
	}
	
	void SpawnShield()
	{
		myShield = bulletPool.Spawn(bulletPool.prefabs["Shield4"]);
		myShield.position = tran.position + new Vector3(0, 8, 0);
	}
	
	private void Update()
	{
		switch(state)
		{
			case State.Trace:
				if(Vector2.Distance(tran.position,target.position) > radius)
				{
					tran.position = Vector2.MoveTowards(tran.position, target.position, speed*Time.deltaTime);
				}
				else
				{
					state = State.Match;
				}
				break;
			case State.Match:
				// A ShadowBlue already on the player makes this one its mirror: opposite direction
				// and negated angle, so the pair sweep symmetrically.
				ShadowBlue other = target.GetComponentInChildren<ShadowBlue>();
				if(other == null)
				{
					tran.parent = target;
					forward = tran.localPosition.x > 0;
					// Without a partner, the start side follows which side of the player it
					// arrived on, at plus or minus 110 degrees.
					nowAngle = (forward?110:-110)*Mathf.Deg2Rad;
				}
				else
				{
					tran.parent = target;
					forward = !other.forward;
					nowAngle = -other.nowAngle;
				}
				state = State.Patrol;
				break;
			case State.Patrol:
				// Angular speed is speed/radius rad/s, so movement along the circle matches speed;
				// 20 over radius 10 gives 2 rad/s. forward lowers the angle, and passing 110
				// degrees either way reverses the sweep.
				nowAngle += speed/radius*Time.deltaTime*(forward?-1:1);
				if(nowAngle > 110*Mathf.Deg2Rad)
				{
					forward = true;
				}
				else if(nowAngle < -110*Mathf.Deg2Rad)
				{
					forward = false;
				}
				// Angle 0 puts the plane on the player's local +y axis.
				tran.localPosition = radius*new Vector3(Mathf.Sin(nowAngle),Mathf.Cos(nowAngle));
				break;
		}
	}
	
	protected enum State
	{
		Trace,Match,Patrol
	}
}
