using UnityEngine;
using PathologicalGames;

/// <summary>
/// Hit points of a plane, battery, meteorite or escort. value stays within 0..maxHP and onDead
/// fires once each time it reaches 0. A body its onDead left in play at 0 (the player's plane
/// losing two levels) dies again on its next hit.
/// </summary>
public class Health : MonoBehaviour
{
	public delegate void HealthEvent(Health hp);

	public event HealthEvent onHurt;
	public event HealthEvent onDead;

	public float maxHP = 100;
	/// <summary>
	/// Taken off every hit. It may go negative (KnifeRed lowers it), which adds to each hit.
	/// </summary>
	public float def;
	public UISlider slider;
	public StatusEffects statusEffects;
	public bool mode3Invincible;
	public Transform galaxyShield;
	public Transform mode3Target;

	private float _value = 100;
	private bool dead;
	private float cachedDef;

	public float value
	{
		get { return _value; }
		set
		{
			SetValue(value);
			CheckDead();
		}
	}

	public float amount
	{
		get { return maxHP > 0 ? _value / maxHP : 0; }
	}

	void Awake()
	{
		cachedDef = def;
	}

	public void FullHP()
	{
		value = maxHP;
	}

	public void GetDamage(float damage)
	{
		if (mode3Invincible || (statusEffects && statusEffects.invincible))
			return;
		// A body still in play after its death may die again; one its death despawned stays dead
		// for hits that were already on their way.
		if (dead && gameObject.activeInHierarchy)
		{
			dead = false;
		}
		// A galaxy shield takes the whole hit and breaks.
		if (galaxyShield)
		{
			ReturnItem(galaxyShield);
			galaxyShield = null;
			return;
		}
		SetValue(_value - Mathf.Max(0, damage - def));
		// onHurt comes before onDead, while the body is still spawned.
		if (onHurt != null)
		{
			onHurt(this);
		}
		CheckDead();
	}

	public void GetCure(float cure)
	{
		value += cure;
	}

	void SetValue(float v)
	{
		_value = Mathf.Clamp(v, 0, maxHP);
		if (slider)
		{
			slider.value = amount;
		}
		if (_value > 0)
		{
			dead = false;
		}
	}

	void CheckDead()
	{
		if (_value <= 0 && !dead)
		{
			Die();
		}
	}

	void Die()
	{
		dead = true;
		// The battery carrying the mode 3 target takes the CTC boss's invincibility with it.
		bool heldTarget = mode3Target;
		ReturnCarried();
		if (heldTarget)
		{
			GameControl.instance.CancleMode3Invicible();
		}
		if (onDead != null)
		{
			onDead(this);
		}
	}

	/// <summary>
	/// A pooled body goes back without its carried items, its mode 3 invincibility or a def lowered
	/// in the last life.
	/// </summary>
	void OnDespawned()
	{
		ReturnCarried();
		mode3Invincible = false;
		def = cachedDef;
	}

	void ReturnCarried()
	{
		if (galaxyShield)
		{
			ReturnItem(galaxyShield);
			galaxyShield = null;
		}
		if (mode3Target)
		{
			ReturnItem(mode3Target);
			mode3Target = null;
		}
	}

	void ReturnItem(Transform item)
	{
		SpawnPool items = PoolManager.Pools["Items"];
		if (items.IsSpawned(item))
		{
			items.Despawn(item);
		}
	}
}
