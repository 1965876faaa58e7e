/*
 * After spawn, waits a frame and then delayTrace seconds, plays a sound, sets the bullet's speed
 * raised by the shooter's speedAddition, and aims at tracePos.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TraceBullet : MonoBehaviour 
{
	public SimpleBullet bullet;
	public PointShooter shooter;
	public float delayTrace;
	public float speed;
	public Vector3 tracePos;
	public int groupId;

	IEnumerator OnSpawned(){
		// delayTrace and the other fields are read only after this one-frame wait.
		yield return null;
		Invoke("Trace", delayTrace);
	}

	void Trace(){
		MediaPlayer.PlayLongSound("指向");
		// For example, speed 10 with speedAddition 0.5 gives 15.
		bullet.speed = speed * (1 + shooter.speedAddition);
		Vector3 target = tracePos;
		transform.up = (Vector2)(target - transform.position);
	}

}
