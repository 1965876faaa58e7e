/*
 * A pooled debris piece. On spawn it picks a random sprite and a random falling direction, then
 * each frame moves and spins until it leaves the bounds or outlives lifeTime, returning itself to
 * the FX pool.
 */
using UnityEngine;
using PathologicalGames;

public class BombPiece : MonoBehaviour
{
	public tk2dSprite sprite;
	public ParticleSystem ps;

	public float speed;
	public float angleSpeed;
	public float lifeTime;

	static string[] names={"piece-2","piece-3","piece-4"};
	Vector2 direction;
	Transform tran;

	float pastTime=0;
	
	void OnSpawned()
	{
		sprite.SetSprite(names[Random.Range(0, names.Length)]);

		ps.Play();
		pastTime=0;

		tran=transform;

		// The angle lies between 30 and 150 degrees, and negating the sine makes y point downward,
		// so pieces fall down-left, straight down or down-right.
		float angle = Random.Range(1f/6f, 5f/6f) * Mathf.PI;
		direction = new Vector2(Mathf.Cos(angle), -Mathf.Sin(angle));
	}

	void Update()
	{
		tran.position+=(Vector3)direction*speed*Time.deltaTime;
		tran.eulerAngles+=new Vector3(0f,0f,angleSpeed*Time.deltaTime);

		if(tran.position.y<-60f||tran.position.x<-40f||tran.position.x>40f)
		{
			PoolManager.Pools["FX"].Despawn(tran);

			// Returning here stops the lifetime check from despawning the same piece a second time
			// in this frame.
			return;
		}

		pastTime+=Time.deltaTime;
		if(pastTime>lifeTime)
		{
			PoolManager.Pools["FX"].Despawn(tran);
		}
	}

	void OnDespawned()
	{
		ps.Stop();
	}
}
