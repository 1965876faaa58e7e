// What the rule tests share: a returning player's profile, booting a scene, counting pool objects.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PathologicalGames;
using UnityEngine;

public abstract class RulesTest : GameTest
{
	/// Enemy.shooterNames, by the index the code's tables use.
	protected static readonly string[] ShooterNames = { "OneShooter", "ShotShooter", "MultiShooter", "ScatterShooter", "PointShooter",
		"DisappearShooter", "LaserShooter", "ShrapnelShooter", "CircleShooter", "MineShooter", "RegularShooter", "PartitionShooter",
		"ShapeShooter", "TaiJiShooter" };

	/// A player past the tutorial (guideNo 4); a test that needs another step sets it.
	protected RulesTest() { PlayerPrefs.SetInt("guide_no", 4); }

	protected static GameControl GC { get { return GameControl.instance; } }
	protected static PlayerData PD { get { return PlayerData.Instance; } }
	protected static Player ThePlayer { get { return GC.player.GetComponent<Player>(); } }

	/// Main in that mode with those ready-screen items picked, after its first two frames (the first wave's
	/// batteries are set in the second).
	protected void BootMain(int mode, params int[] items)
	{
		PD.GameMode = mode;
		PD.useDaoju.AddRange(items);
		Boot("Main");
		Wait(2 / 30f);
	}

	protected void BootMenu()
	{
		Boot("Menu");
		Wait(1 / 30f);
	}

	/// The player's plane takes no hits (as in its rush), so long waits don't end on the revive panel.
	protected static void Shield() { ThePlayer.hp.statusEffects.SetInvincible(true); }

	/// The active instances of a pool's prefab (pool copies are named prefab + number).
	protected static List<Transform> Live(string pool, string prefab)
	{
		SpawnPool p = PoolManager.Pools[pool];
		var re = new Regex("^" + Regex.Escape(prefab) + @"\d{3,}$");
		var found = new List<Transform>();
		var stack = new Stack<Transform>(PlayerLoop.Roots().Select(g => g.transform));
		while (stack.Count > 0)
		{
			Transform t = stack.Pop();
			if (!t.gameObject.activeInHierarchy) continue;
			if (re.IsMatch(t.name) && p.IsSpawned(t)) found.Add(t);
			for (int i = 0; i < t.childCount; i++) stack.Push(t.GetChild(i));
		}
		return found;
	}

	protected static void DespawnAll(string pool, string prefab)
	{
		foreach (Transform t in Live(pool, prefab)) PoolManager.Pools[pool].Despawn(t);
	}

	/// An enemy plane spawned as GameControl spawns them (with the combination's plane data, if any).
	protected static Enemy SpawnEnemy(string prefab, GameControl.PlaneData data = null)
	{
		SpawnPool planes = PoolManager.Pools["Planes"];
		Enemy e = planes.Spawn(planes.prefabs[prefab]).GetComponent<Enemy>();
		e.planeData = data;
		return e;
	}

	/// A plane of a one-plane combination, as GameControl's tables write them.
	protected static GameControl.PlaneData Combo(int type, int planeType, params int[] batteries)
	{
		var d = new GameControl.PlaneData(planeType, batteries);
		new GameControl.Combination(type, new[] { d });
		return d;
	}

	/// The batteries GameControl counts for that plane, in slot order.
	protected static List<SimpleShooter> Batteries(Enemy e)
	{
		return GC.batteryList.Select(b => b.GetComponent<SimpleShooter>()).Where(s => s.mainPlane == e).OrderBy(s => s.index).ToList();
	}

	protected static int Kind(SimpleShooter s) { return System.Array.IndexOf(ShooterNames, Regex.Replace(s.name, @"\d{3,}$", "")); }

	protected static void Kill(Health hp) { hp.GetDamage(1e9f); }

	protected static void KillAll()
	{
		foreach (GameObject e in GC.enemyList.ToList()) Kill(e.GetComponent<Enemy>().hp);
	}
}
