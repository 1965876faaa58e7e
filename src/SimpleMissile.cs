/*
 * Steers a pooled projectile at target: once more than delayToLock seconds have passed since
 * spawn, it turns its up axis toward the target each frame, and it despawns to the Bullets pool
 * once within one unit.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleMissile : MonoBehaviour 
{
	public SimpleBullet bullet;
	public Transform target;
	public float delayToLock = 0.5f;
	public float rotateSpeed = Mathf.PI;

	SpawnPool _planePool;
	SpawnPool _shooterPool;
	Transform tran;
	float distance;
	float deltaTime;
	SpawnPool planePool{
		get{
			if(_planePool == null)
				_planePool = PoolManager.Pools["Planes"];
			return _planePool;
		}
	}

	SpawnPool shooterPool{		
		get{
			if(_shooterPool == null)
				_shooterPool = PoolManager.Pools["Shooters"];
			return _shooterPool;
		}
	}

	void OnSpawned(){
		deltaTime = 0;
	}

	void Awake()
	{
		tran = transform;
	}

	void Update ()
	{
		// With no target, the heading is left unchanged.
		if(target){
			distance = Vector2.Distance(tran.position, target.position);	
			if(distance > 1){		
				deltaTime += Time.deltaTime;
				if(deltaTime > delayToLock){
					// The turn step is rotateSpeed times deltaTime/delayToLock radians; the
					// defaults of 0.5 and PI allow 2PI radians per second.
					tran.up = Vector3.RotateTowards(tran.up, (Vector2)(target.position - tran.position), Time.deltaTime / delayToLock * rotateSpeed, 0);
				}
				// A zero delay snaps straight to the target instead.
				if(delayToLock == 0)
					tran.up = (Vector2)(target.position - tran.position);
			}
			else{
				PoolManager.Pools["Bullets"].Despawn(tran);
			}
		}
	}
}
