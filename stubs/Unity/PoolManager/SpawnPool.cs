// Stand-in of PoolManager's SpawnPool (PathologicalGames): spawns copies of template objects and takes them back.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// The pool's templates by name.
	public class PrefabsDict
	{
		readonly Dictionary<string, Transform> map = new Dictionary<string, Transform>();
		public Transform this[string name]
		{
			get
			{
				Transform t;
				if (!map.TryGetValue(name, out t)) throw new KeyNotFoundException("SpawnPool: no prefab named '" + name + "'");
				return t;
			}
		}
		public bool ContainsKey(string name) { return map.ContainsKey(name); }
		internal void Set(Transform prefab) { map[prefab.name] = prefab; }
	}

	public class SpawnPool : MonoBehaviour
	{
		/// Empty: taken from the object's name without "Pool" and "(Clone)".
		public string poolName = "";
		public PrefabsDict prefabs = new PrefabsDict();

		// instances by reference (a destroyed one must not match another)
		readonly HashSet<Transform> spawned = new HashSet<Transform>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<Transform, List<Transform>> idle = new Dictionary<Transform, List<Transform>>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);
		readonly Dictionary<Transform, int> spawnNo = new Dictionary<Transform, int>(ReferenceEqualityComparer.Instance);
		int created, spawns;

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "").Replace("(Clone)", "");
			PoolManager.Pools.Add(this);
		}

		void OnDestroy() { PoolManager.Pools.Remove(this); }

		/// Host hook: registers an (inactive) template under its name.
		public void AddPrefab(Transform prefab) { prefabs.Set(prefab); }

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity); }

		/// Reuses an idle copy of prefab or makes one, puts it under the pool at pos/rot, activates it
		/// and broadcasts OnSpawned(this pool).
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			if (prefab == null) throw new System.ArgumentNullException("prefab", "SpawnPool " + poolName + ": Spawn of a null prefab");
			if (!prefabs.ContainsKey(prefab.name)) prefabs.Set(prefab);
			List<Transform> list;
			if (!idle.TryGetValue(prefab, out list)) idle[prefab] = list = new List<Transform>();
			if ((spawns & 255) == 0) Prune();
			Transform inst;
			while (list.Count > 0 && list[list.Count - 1] == null) list.RemoveAt(list.Count - 1);
			if (list.Count > 0) { inst = list[list.Count - 1]; list.RemoveAt(list.Count - 1); }
			else
			{
				inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
				inst.gameObject.SetActive(false);
				inst.name = prefab.name + (++created).ToString("000");
				prefabOf[inst] = prefab;
			}
			inst.parent = transform;
			inst.position = pos;
			inst.rotation = rot;
			spawned.Add(inst);
			spawnNo[inst] = ++spawns;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		/// Spawns the source's object and plays it; it comes back to the pool when it stops playing.
		public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = Spawn(prefab.transform, pos, rot);
			AudioSource src = inst.GetComponent<AudioSource>();
			src.Play();
			StartCoroutine(DespawnWhenDone(inst, spawnNo[inst], () => src.isPlaying));
			return src;
		}

		/// Spawns the system's object and plays it; it comes back to the pool when no particle is alive.
		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = Spawn(prefab.transform, pos, rot);
			ParticleSystem ps = inst.GetComponent<ParticleSystem>();
			ps.Play(true);
			StartCoroutine(DespawnWhenDone(inst, spawnNo[inst], () => ps.IsAlive(true)));
			return ps;
		}

		IEnumerator DespawnWhenDone(Transform inst, int no, System.Func<bool> busy)
		{
			yield return null;
			while (SameSpawn(inst, no) && busy()) yield return null;
			if (SameSpawn(inst, no)) Despawn(inst);
		}

		/// Forgets instances destroyed by others.
		void Prune()
		{
			spawned.RemoveWhere(t => t == null);
			foreach (List<Transform> l in idle.Values) l.RemoveAll(t => t == null);
			foreach (Transform t in new List<Transform>(prefabOf.Keys)) if (t == null) { prefabOf.Remove(t); spawnNo.Remove(t); }
		}

		bool SameSpawn(Transform inst, int no)
		{
			int n;
			return inst != null && spawned.Contains(inst) && spawnNo.TryGetValue(inst, out n) && n == no;
		}

		public bool IsSpawned(Transform inst) { return inst != null && spawned.Contains(inst); }

		/// Broadcasts OnDespawned(this pool), deactivates the instance and keeps it for reuse.
		public void Despawn(Transform inst)
		{
			if (!IsSpawned(inst))
			{
				Debug.Log("SpawnPool " + poolName + ": " + (inst == null ? "null" : inst.name) + " is not spawned by this pool");
				return;
			}
			spawned.Remove(inst);
			idle[prefabOf[inst]].Add(inst);
			inst.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			inst.gameObject.SetActive(false);
		}

		/// Despawns after that many seconds of game (scaled) time, unless it went back or was respawned meanwhile.
		public void Despawn(Transform inst, float seconds)
		{
			if (!IsSpawned(inst)) { Despawn(inst); return; }
			StartCoroutine(DespawnLater(inst, spawnNo[inst], seconds));
		}

		IEnumerator DespawnLater(Transform inst, int no, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			if (SameSpawn(inst, no)) Despawn(inst);
		}
	}
}
