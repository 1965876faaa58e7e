/*
 * Once delay seconds have passed since spawning, adds a per second to the bullet's speed, but only
 * while that speed lies strictly between limitSpeed and MaxSpeed.
 */
using UnityEngine;

public class Acceleration : MonoBehaviour
{
	public SimpleBullet bullet;
	public float a;
	public float delay;
	public float limitSpeed;
	public float MaxSpeed;

	float deltaTime;

	void OnSpawned()
	{
		deltaTime = 0;
	}

	void Update()
	{
		if (deltaTime < delay) {
			deltaTime += Time.deltaTime;
				return;
		}

		if (bullet.speed <= limitSpeed || bullet.speed >= MaxSpeed) {

			return;

		}

		bullet.speed += a * Time.deltaTime;
	}
}
