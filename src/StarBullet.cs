/*
 * The fx child travels from the offset (-30, 50) back to the bullet's origin; on arrival, a
 * HITName prefab from the Bullets pool is spawned there, given damage and scale through
 * ReSizeStar, and this bullet despawns 0.2 s later.
 */
using UnityEngine;
using PathologicalGames;

public class StarBullet : MonoBehaviour 
{
	public Transform fx;
	public ParticleSystem ps;
	public float normalSpeed;
	public float normalSize;
	public string HITName;
	public float damage;
	public float scale;
	public bool noDamage;

	float speed = 160;


	void OnSpawned(){
		// Update disables the component once it arrives, so each spawn turns it back on.
		enabled = true;
		fx.localPosition = new Vector3(-30, 50);
	}

	/// <summary>
	/// Scale must be set before calling this, since speed and size are multiplied by it.
	/// </summary>
	public void Init(){
		ps.startSpeed = normalSpeed * scale;
		ps.startSize = normalSize * scale;
		ps.Play();
	}

	void OnDespawned(){
		noDamage = false;
		ps.Stop();
	}

	void Update ()
	{
		if(fx.localPosition != Vector3.zero){
			// At 160 units per second, the starting offset of about 58 units takes roughly 0.36 s.
			fx.localPosition = Vector2.MoveTowards(fx.localPosition, Vector2.zero, speed * Time.deltaTime);
		}
		else{
			Transform tran = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs[HITName]);
			tran.position = transform.position;
			ReSizeStar star = tran.GetComponent<ReSizeStar>();
			star.star.damage = noDamage ? 0 : damage;
			star.scale =  scale;
			star.Init();
			Invoke("Disappear", 0.2f);
			// Disabling the component stops the hit from spawning again on later frames.
			enabled = false;
		}
	}

	void Disappear(){
		CancelInvoke("Disappear");
		PoolManager.Pools["Bullets"].Despawn(transform);
	}

}
