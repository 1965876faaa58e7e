/*
 * Base for the player plane. On spawn it loads genius levels into a shared static array, resets
 * health and the bomb stock, and hooks drag movement, two-finger bombs and death. Despawn removes
 * those hooks and returns held bomb icons to the pool. Picked-up bombs queue up to bombCount, each
 * with an icon in bombTranList, and fire oldest first. Death first spends a second life if one is
 * set, otherwise drops two levels or, at level 2 or lower, despawns the plane. Init, StopAttack
 * and ReAttack are empty hooks for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class Player : MonoBehaviour
{

	public tk2dSprite
		sprite;
	public Health
		hp;
	
	protected bool
		secondLife;
	protected float
		secondLifeFactor;
	private bool
		triggerSecondLife;
	
	protected Transform
		tran;
	
	/// <summary>
	/// Static, so all Player instances share it; OnSpawned overwrites all 14 slots from PlayerData
	/// on each spawn.
	/// </summary>
	public static int[]
		genius = new int[14];

	public static int
		level
	{
		get
		{
			// Outside the Main scene, GameControl is not read and level 5 is returned.
			if(Application.loadedLevelName.Equals("Main"))
			{
				return GameControl.instance.playerLevel;
			}
			else
			{
				return 5;
			}
		}
	}
	
	void Awake()
	{
		tran = transform;
		// The rush effect is created only in Main; elsewhere rush stays null, and SetRushFX
		// depends on it.
		if(Application.loadedLevelName == "Main")
		{
			rush = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["RushFX"]);
			rush.parent = tran;
			rush.localPosition = Vector3.zero;
			SetRushFX(false);
		}
	}
	
	public bool
		rushing;
	
	private Transform
		rush;
		
	public void
		SetRushFX(bool enable)
	{
		// While rushing, touch control is off, HandleonDrag ignores drags and the plane is
		// invincible; the sound plays only when rushing turns on.
		rushing = enable;
		rush.gameObject.SetActive(enable);
		TouchControl.enable = !enable;
		hp.statusEffects.SetInvincible(enable);
		if(enable)MediaPlayer.PlaySound("rush-3");
	}
	
	protected virtual void OnSpawned()
	{
		for (int i = 0; i < genius.Length; i++)
			genius[i] = PlayerData.Instance.GetUseGenius(i);
		
		if(Application.loadedLevelName == "Main")
		{
			GameControl.instance.player = gameObject;
			
			hp.slider = GameControl.instance.hpSlider;
			if(GameControl.instance.gameMode == 4)
			{
				genius[3] = 1;
			}
		}
		
		// Resetting triggerSecondLife lets a respawned plane use a second life again; secondLife
		// itself is not set here.
		bombCount = 1;
		triggerSecondLife = false;
		
		hp.maxHP = 100;
		hp.value = 100;
		// OnDespawned removes these subscriptions, so a pooled plane that spawns again does not
		// handle each event twice.
		hp.onDead += OnDead;
		TouchControl.onDrag += HandleonDrag;
		TouchControl.onTwoFingerTouchStart += OnTwoFingerTouchDown;

		Init();
	}

	public string
		bombName = "BigBomb";
	public float
		bombDamage = 15000;
	public int
		bombCount = 1;
	
	public List<int>
		bombList = new List<int>();
	
	public List<Transform>
		bombTranList = new List<Transform>();
	
	protected virtual void OnDespawned()
	{
		// Returns each held icon to the Items pool; both lists are then cleared together, so their
		// indexes stay paired.
		for (int i = bombTranList.Count - 1; i >= 0; --i)
		{
			PoolManager.Pools["Items"].Despawn(bombTranList[i]);
		}
		bombTranList.Clear();
		bombList.Clear();
		CancelInvoke("InitShooter");
		// A pause from StopAttack must not restart the shooters of a plane back in the pool.
		CancelInvoke("ReAttack");
		hp.onDead -= OnDead;
		TouchControl.onDrag -= HandleonDrag;
		TouchControl.onTwoFingerTouchStart -= OnTwoFingerTouchDown;
		// The explosion, the revive prompt and hiding the bomb button happen only in Main.
		if(!Application.loadedLevelName.Equals("Main"))return;
		Transform share = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["Explode2"]);
		share.position = tran.position;
		GameControl.instance.reviveControl.OnShow(2);
		GameControl.instance.bombButton.SetActive(false);
	}
	
	protected virtual void OnTwoFingerTouchDown()
	{
		// Fires the oldest bomb, then removes index 0 from both bombList and bombTranList, which
		// keeps the two lists aligned.
		if(bombList.Count > 0)
		{
			SpawnBomb(bombList[0]);
			PoolManager.Pools["Items"].Despawn(bombTranList[0]);
			bombTranList.RemoveAt(0);
			bombList.RemoveAt(0);
		}
		// Also runs when the list was already empty, so the button is hidden either way.
		if(bombList.Count <= 0)
		{
			GameControl.instance.bombButton.SetActive(false);
		}
	}
	
	public void OnBombButton()
	{
		OnTwoFingerTouchDown();
	}
	
	private void SpawnBomb(int type)
	{
		Transform bomb;
		// Shield and laser bombs become children of the plane, and the big bomb is placed once at
		// its position. Types 1 and 3 call StopAttack(5) for the subclass. Other values spawn
		// nothing.
		switch(type)
		{
			case 0:
				bomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["ShieldBomb"]);
				bomb.parent = tran;
				bomb.localPosition = Vector3.zero;
				break;
			case 1:
				bomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["LaserBomb"]);
				bomb.parent = tran;
				bomb.localPosition = Vector3.zero;
				StopAttack(5);
				break;
			case 2:
				bomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["BigBomb"]);
				bomb.position = tran.position;
				bomb.GetComponent<BigBomb>().Init();
				break;
			case 3:
				bomb = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["RainBomb"]);
				bomb.GetComponent<BombShooter>().StartShootNow();
				StopAttack(5);
				break;
		}
	}
	
	public void EatBomb(int type)
	{
		// With bombCount 1, the first pickup is stored and shown; a pickup while one is already
		// held fires at once instead.
		if(bombList.Count < bombCount)
		{
			bombList.Add(type);
			Transform item = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["BombItemSmall"]);
			item.GetComponentInChildren<tk2dSprite>().SetSprite(BombItem.spriteNames[type]);
			bombTranList.Add(item);
			GameControl.instance.bombButton.SetActive(true);
		}
		else
		{
			SpawnBomb(type);
		}
	}
	
	void HandleonDrag (Vector2 delta)
	{
		if(rushing)return;
		// Moves by the drag delta, then clamps to a 64 by 100 box centred on the origin and pins z
		// at -1.
		tran.position += new Vector3(delta.x, delta.y);
		tran.position = new Vector3(Mathf.Clamp(tran.position.x, -width/2, width/2),
									Mathf.Clamp(tran.position.y, -height / 2, height / 2),
									-1);
	}
	
	private float
		width = 64,
		height = 100;
		
	void OnDead (Health hp)
	{
		// The second life sets hp to maxHP times secondLifeFactor, e.g. 100 and 0.5 give 50.
		// triggerSecondLife then blocks reuse until the next spawn.
		if(secondLife && !triggerSecondLife)
		{
			hp.value = hp.maxHP*secondLifeFactor;
			secondLife = false;
			triggerSecondLife = true;
		}
		else
		{
			// Level 5 drops to 3 with exp cleared and 0.5 s of invincibility; at level 1 or 2 the
			// plane is reset to level 1 and despawned.
			if(GameControl.instance.playerLevel > 2)
			{
				GameControl.instance.playerLevel-=2;
				GameControl.instance.exp = 0;
				GameControl.instance.LevelChange();
				hp.statusEffects.SetInvincible(0.5f);
			}
			else
			{
				GameControl.instance.exp = 0;
				GameControl.instance.playerLevel = 1;
				PoolManager.Pools["Planes"].Despawn(transform);
			}
		}
	}
	
	public virtual void Init(){}
	public virtual void StopAttack(float duration){}
	public virtual void ReAttack(){}
	
	/// <summary>
	/// Adds value to hp directly, with no cap applied in this method.
	/// </summary>
	public virtual void EatHP(float value)
	{
		hp.value += value;
	}
}
