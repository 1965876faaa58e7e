using UnityEngine;
using PathologicalGames;

/// <summary>
/// A pickup of the Items pool. The prefab tells what it gives by kind and value: exp for the
/// level bar, health (EatHP), coins or jewels. It spreads a little from where it is dropped while
/// it drifts down, is drawn to the player when near or once the spread is over, and is taken when
/// it touches the player; with no plane in play it drifts on and goes back to the pool off the
/// screen. The StoredBomb kind is the mark of a bomb the player
/// holds (Player.EatBomb): it is never taken and rides beside the plane instead.
/// </summary>
public class PickupItem : MonoBehaviour
{
	public enum Kind
	{
		Exp,
		HP,
		HPBall,
		Coin,
		Jewel,
		StoredBomb
	}

	public Kind kind;
	/// <summary>
	/// Exp points, health, coins or jewels given.
	/// </summary>
	public float value = 1;
	public float spreadSpeed = 20;
	public float fallSpeed = 8;
	public float attractRadius = 12;
	public float attractSpeed = 60;
	public float touchRadius = 3;
	/// <summary>
	/// StoredBomb only: place of the first held bomb from the plane, and of each next one from the
	/// one before.
	/// </summary>
	public Vector3 storedOffset = new Vector3(-6, -6, 0);
	public Vector3 storedSpacing = new Vector3(-3, 0, 0);

	private Transform tran;
	private Vector3 velocity;
	private bool counted;

	private bool isHealth
	{
		get { return kind == Kind.HP || kind == Kind.HPBall; }
	}

	void Awake()
	{
		tran = transform;
	}

	protected virtual void OnSpawned()
	{
		velocity = Random.insideUnitCircle * spreadSpeed;
		if (isHealth && GameControl.instance)
		{
			GameControl.instance.hpItemCount++;
			counted = true;
		}
	}

	void OnDespawned()
	{
		if (counted && GameControl.instance)
		{
			GameControl.instance.hpItemCount--;
		}
		counted = false;
	}

	void Update()
	{
		Transform player = null;
		if (GameControl.instance && GameControl.instance.player && GameControl.instance.player.activeInHierarchy)
		{
			player = GameControl.instance.player.transform;
		}
		if (kind == Kind.StoredBomb)
		{
			if (player)
			{
				Ride(player.GetComponent<Player>());
			}
			return;
		}
		float dt = Time.deltaTime;
		Vector3 pos = tran.position;
		// The spread slows down to nothing while the drift goes on.
		velocity = Vector3.MoveTowards(velocity, Vector3.zero, 2 * spreadSpeed * dt);
		if (player && (velocity == Vector3.zero || Vector2.Distance(pos, player.position) < attractRadius))
		{
			pos = Vector3.MoveTowards(pos, new Vector3(player.position.x, player.position.y, pos.z), attractSpeed * dt);
			tran.position = pos;
			if (Vector2.Distance(pos, player.position) <= touchRadius)
			{
				Take(player.GetComponent<Player>());
			}
			return;
		}
		pos += (velocity + Vector3.down * fallSpeed) * dt;
		tran.position = pos;
		// Off the 64-unit wide screen, or below it.
		if (pos.y < -60 || pos.x > 36 || pos.x < -36)
		{
			PoolManager.Pools["Items"].Despawn(tran);
		}
	}

	void Take(Player player)
	{
		Apply(player);
		PoolManager.Pools["Items"].Despawn(tran);
	}

	protected virtual void Apply(Player player)
	{
		GameControl gc = GameControl.instance;
		switch (kind)
		{
		case Kind.Exp:
			gc.exp += (int)value;
			gc.Mode4EatExp();
			break;
		case Kind.HP:
		case Kind.HPBall:
			player.EatHP(value);
			gc.Mode4EatHP();
			break;
		case Kind.Coin:
			gc.coinCount += (int)value;
			gc.Mode4EatCoin();
			break;
		case Kind.Jewel:
			gc.jewelCount += (int)value;
			break;
		}
	}

	void Ride(Player player)
	{
		int index = player.bombTranList.IndexOf(tran);
		// Just spawned: EatBomb adds it to the list after Spawn returns.
		if (index < 0)
		{
			index = player.bombTranList.Count;
		}
		tran.position = player.transform.position + storedOffset + storedSpacing * index;
	}
}
