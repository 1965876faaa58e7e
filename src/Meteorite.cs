/*
 * A pooled meteorite enemy that must be set up through Init. Init registers it in the battery
 * list, attaches an optional pooled FX child, pushes speed, damage, hit id and radius into its
 * bullet, fills its health and hooks the death handler. On death it adds score, drops an item for
 * type 5 and despawns itself; OnDespawned unhooks the handler, removes it from the list and
 * returns the FX. Each frame the sprite child spins.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;

public class Meteorite : MonoBehaviour
{
	private static string[] fxNames={"MeteoriteFX1","MeteoriteFX2","MeteoriteFX3","MeteoriteFX4"};
	/// <summary>
	/// Indexed by type - 1, so types 1 to 5 map to the five entries in order; for example, type 4
	/// uses 2.5.
	/// </summary>
	private static float[] radius={9,5f,5f,2.5f,11};

	public int type;
	public float angleSpeed;

	public int fxName;
	
	public float speed;
	
	public float hp;
	public float damage;
	public int score;
	
	public tk2dSprite sprite;
	public SimpleBullet sb;
	public Health health;

	Transform rock;
	Transform fx;

	public void Init()
	{		
		rock=sprite.transform;
		rock.localEulerAngles=Vector3.zero;

		GameControl.instance.batteryList.Add(gameObject);

		// fxName counts from 1, and 0 means no FX is attached.
		if(fxName!=0)
		{
			fx= PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[fxNames[fxName-1]]);
			fx.parent=transform;
			fx.localPosition=Vector3.zero;
			fx.localEulerAngles=Vector3.zero;
		}

		sb.speed=speed;
		sb.damage=damage;
		
		// Types 1 to 4 get hit ids 26 to 29 through the setter, which also swaps the sprite; type
		// 5 keeps its current hitId.
		if(type!=5)
			sb.hitId=25+type;
		sb.radius=radius[type-1];
		((CircleCollider2D)collider2D).radius=sb.radius;

		health.maxHP=hp;
		
		health.FullHP();
		
		health.onDead+=HandleonDead;

		// Score scales with damageLevel; for example, type 1 at damageLevel 3 gives 3 * 350 =
		// 1050.
		switch(type)
		{
		case 1:
			score=GameControl.instance.damageLevel*350;
				break;
		case 2:
			score=GameControl.instance.damageLevel*250;
			break;
		case 3:
			score=GameControl.instance.damageLevel*250;
			break;
		case 4:
			score=GameControl.instance.damageLevel*200;
			break;
		case 5:
			score=GameControl.instance.damageLevel*1500;
			SetInvincible();
			break;
		}

		// While enableItems[4] is set, the game speed rises and, half a second later, delayToDo
		// either destroys this meteorite or ends the rush.
		if(GameControl.instance.enableItems[4])
		{
			GameControl.instance.mbg.SetSpeed(2f);
			StartCoroutine(delayToDo());
		}
	}

	IEnumerator delayToDo()
	{
		yield return new WaitForSeconds(0.5f);


		// With 10 or fewer spawned, the meteorite dies outright and its score is awarded;
		// otherwise the player's rush FX and item flag are cleared and the speed drops to 0.2.
		if(GameControl.instance.spawnedCount<=10)
		{
			HandleonDead (null);
			GameControl.instance.mbg.SetSpeed(2f);
		}
		else
		{
			Player player=GameControl.instance.player.GetComponent<Player>();
			player.SetRushFX(false);
			player.ReAttack();
			GameControl.instance.enableItems[4]=false;
			GameControl.instance.mbg.SetSpeed(0.2f);
		}

	}

	/// <summary>
	/// Gives one second of invincibility; calling it again restarts that second.
	/// </summary>
	void SetInvincible()
	{
		CancelInvoke("SetInvincibleFalse");
		Invoke("SetInvincibleFalse", 1f);
		health.mode3Invincible = true;
	}

	void SetInvincibleFalse()
	{
		health.mode3Invincible = false;
	}

	/// <summary>
	/// The hp argument is not read, which is why delayToDo can pass null.
	/// </summary>
	void HandleonDead (Health hp)
	{
		GameControl.instance.score += score;
		if (type == 5)
		{
			GameControl.instance.SpawnMeteoriteItem(transform);
		}
		PoolManager.Pools["Bullets"].Despawn(transform);

		GameControl.instance.destroyBatteryCount++;
	}
	
	void OnDespawned()
	{
		health.onDead -= HandleonDead;
		GameControl.instance.DestroyBattery (gameObject);
		if (fx)
		{
			PoolManager.Pools["FX"].Despawn(fx);
			fx = null;
		}
		if (type == 5)
		{
			GameControl.instance.OnMeteoriteEnd();
		}

		CancelInvoke("SetInvincibleFalse");
	}
	
	void Update()
	{
		rock.eulerAngles+=new Vector3(0f,0f,angleSpeed*Time.deltaTime);
	}
}
