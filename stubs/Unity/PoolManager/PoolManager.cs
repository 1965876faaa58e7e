// Stand-in of PoolManager (PathologicalGames): PoolManager.Pools, the pools by name.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		public delegate void OnCreatedDelegate(SpawnPool pool);

		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
		readonly Dictionary<string, OnCreatedDelegate> onCreated = new Dictionary<string, OnCreatedDelegate>();

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool p;
				if (!TryGetValue(poolName, out p)) throw new KeyNotFoundException("PoolManager: no pool named '" + poolName + "'");
				return p;
			}
		}

		/// Destroyed pools count as absent.
		public bool TryGetValue(string poolName, out SpawnPool pool)
		{
			if (pools.TryGetValue(poolName, out pool) && pool != null) return true;
			pool = null;
			return false;
		}

		/// The delegate runs when a pool of that name is added (at once if it exists already).
		public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
		{
			OnCreatedDelegate d;
			onCreated[poolName] = onCreated.TryGetValue(poolName, out d) ? d + createdDelegate : createdDelegate;
			SpawnPool p;
			if (TryGetValue(poolName, out p)) createdDelegate(p);
		}

		public void RemoveOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
		{
			OnCreatedDelegate d;
			if (onCreated.TryGetValue(poolName, out d))
			{
				d -= createdDelegate;
				if (d == null) onCreated.Remove(poolName); else onCreated[poolName] = d;
			}
		}

		internal void Add(SpawnPool pool)
		{
			SpawnPool old;
			if (TryGetValue(pool.poolName, out old) && old != pool)
				Debug.Log("PoolManager: a second pool named '" + pool.poolName + "' replaces the first");
			pools[pool.poolName] = pool;
			OnCreatedDelegate d;
			if (!onCreated.TryGetValue(pool.poolName, out d)) return;
			foreach (OnCreatedDelegate one in d.GetInvocationList())
			{
				// a delegate of a destroyed behaviour (from an unloaded scene) is dropped
				if (one.Target is Object o && o == null) { RemoveOnCreatedDelegate(pool.poolName, one); continue; }
				one(pool);
			}
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool cur;
			if (pools.TryGetValue(pool.poolName, out cur) && (object)cur == pool) pools.Remove(pool.poolName);
		}
	}
}
