// Stand-in of the Unity player (scenes built in code): the wiring the Unity editor leaves in a scene.
// Each public object field of a scene component that is still null gets the scene object of the
// field's name (the nearest one under the component's object, then a declared object of that name,
// then the one declared object carrying the field's game type), else a new child named after the field
// carrying the field's component type. Arrays get the sizes the code indexes, Lists start empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityPlayerHost
{
	public static class Wiring
	{
		/// Sizes of the arrays the code indexes (Class.field).
		static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
		{
			["SceneLoading.progress1"] = 5, ["SceneLoading.progress2"] = 5,   // [0..4]
			["RankController.lines"] = 11,                                    // 10 rows + the player's own row
			["ScenesManager.sprites"] = 6, ["MoveBackGround.objs"] = 4,       // [0..5], two pairs
			["MediaPlayer.longSoundSources"] = 2, ["MediaPlayer.soundSources"] = 3,
			["SimpleTips.sprites"] = 5, ["SimpleTips.buttons"] = 2, ["RewardControl.tips"] = 2,
			["GeniusController.trees"] = 6, ["GeniusTree.allGenius"] = 14,
			["PlayFillSprite.sprites"] = 2, ["MenuController.starParticles"] = 3,
		};

		/// Fields a designer leaves empty: the code fills them at run time or copes with null.
		static readonly HashSet<string> Skip = new HashSet<string>
		{
			"GameControl.player", "GameControl.lastBattery", "UIViewport.sourceCamera", "TipsControl.frontWidget",
			"MediaPlayer.soundToggle", "MediaPlayer.musicToggle", "MediaPlayer.clips",
		};

		/// Objects made for these fields start inactive: popups, tips, warnings the code shows.
		static readonly HashSet<string> Off = new HashSet<string>
		{
			"SceneLoading.progress1", "SceneLoading.progress2", "RewardControl.tips", "TipsControl.label2",
			"ReadyController.startBg", "ReadyController.djDesPanel", "ReadyController.buyTipPanel", "ReadyController.tipPanel",
			"ReadyController.notBuy2Panel", "ReadyController.notBuy3Panel", "ReadyController.buyConfirmPanel",
			"ReadyController.shiwanLabel", "ReadyController.grayCover", "MenuController.grayCover",
			"MenuController.guideTip1", "MenuController.guideTip2", "MenuController.guideTip3",
			"StorageController.grayCover1", "StorageController.grayCover2", "ChallengeController.dialog_difficulty",
			"GeniusController.askPanel", "GeniusController.selectSprite", "ResultControl.newRecord",
			"GameControl.buyFrmPanel", "GameControl.maxFrmTips", "GameControl.meteoriteWarning", "GameControl.bossWarning",
			"ScenesManager.fx",
		};

		/// Children an object must have because the code looks them up by name (Class or Class.field: name:Type ...).
		static readonly Dictionary<string, string> Children = new Dictionary<string, string>
		{
			["RankController.lines"] = "No:UILabel Name:UILabel Score:UILabel Sprite1:UISprite",
			["GeniusPoint"] = "LvLabel:UILabel bar:UIProgressBar",
		};

		/// Array elements whose `index` field is their place in the array.
		static readonly HashSet<string> Indexed = new HashSet<string> { "GeniusTree.allGenius" };

		/// Values a designer sets in the inspector (Class.field=value), for every instance.
		static readonly Dictionary<string, string> Values = new Dictionary<string, string>
		{
			["ShakeCamera.duration"] = "0.05", ["PlayFillSprite.duration"] = "1",
			["CoolDownManager.firstSlotPos"] = "-280,-360,0",
			["AutoSpawnItem.delay"] = "1", ["AutoSpawnItem.rate"] = "3",
			["GameControl.batteryTypeCount"] = string.Join(";", new string[14].Select(_ => "0")),   // Enemy counts kinds 0..13 in mode 3
			["ReallySimpleParticleSpawner.poolName"] = "Particles", ["ParticleWaitTest.particlesPoolName"] = "Particles",
		};

		/// Concrete types for fields of a base type.
		static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
		{
			[typeof(Collider)] = typeof(BoxCollider), [typeof(Collider2D)] = typeof(CircleCollider2D),
			[typeof(Behaviour)] = typeof(MonoBehaviour),
		};

		static readonly Assembly[] assemblies = { typeof(GameControl).Assembly, typeof(GameObject).Assembly };

		/// A type of the game or of the stand-ins by its short name.
		public static Type FindType(string name)
		{
			foreach (Assembly a in assemblies)
				foreach (string ns in new[] { "", "UnityEngine.", "PathologicalGames." })
				{
					Type t = a.GetType(ns + name);
					if (t != null) return t;
				}
			throw new ArgumentException("no type " + name);
		}

		static bool IsGameType(Type t) { return t.Assembly == assemblies[0]; }
		static bool IsRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		/// The public fields the inspector shows: instance, not readonly, not [NonSerialized].
		static IEnumerable<FieldInfo> Fields(Type t)
		{
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public)
				.Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && f.DeclaringType.Assembly == assemblies[0]);
		}

		// ---- the scene being wired ----
		static List<GameObject> declared, made;

		/// Wires every game component on the declared objects and on what the wiring makes for them.
		public static void Wire(List<GameObject> declaredObjects)
		{
			declared = declaredObjects;
			made = new List<GameObject>();
			var queue = new Queue<Component>();
			var seen = new HashSet<Component>();
			foreach (GameObject go in declared.ToArray())
				foreach (Component c in go.GetComponents<Component>()) Enqueue(c, queue, seen, false);   // the builder gave them their values
			while (queue.Count > 0)
			{
				Component c = queue.Dequeue();
				string cls = c.GetType().Name;
				if (Children.TryGetValue(cls, out string kids)) AddChildren(c.gameObject, kids);
				foreach (FieldInfo f in Fields(c.GetType()))
				{
					string key = cls + "." + f.Name;
					if (Skip.Contains(key)) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(c);
					if (IsRef(ft))
					{
						if (v as UnityEngine.Object) continue;
						object r = Resolve(c.gameObject, f.Name, f.Name, ft, Off.Contains(key));
						f.SetValue(c, r);
						if (Children.TryGetValue(key, out kids)) AddChildren(GoOf(r), kids);
					}
					else if (ft.IsArray && IsRef(ft.GetElementType()))
					{
						Type et = ft.GetElementType();
						var arr = (Array)v;
						if (arr == null || arr.Length == 0)
						{
							int n = Sizes.TryGetValue(key, out int s) ? s : 1;
							f.SetValue(c, arr = Array.CreateInstance(et, n));
						}
						for (int i = 0; i < arr.Length; i++)
						{
							if (arr.GetValue(i) as UnityEngine.Object) continue;
							object r = Resolve(c.gameObject, f.Name, f.Name + "_" + i, et, Off.Contains(key));
							arr.SetValue(r, i);
							if (Children.TryGetValue(key, out kids)) AddChildren(GoOf(r), kids);
							if (Indexed.Contains(key)) SetMember(GoOf(r).GetComponent(et) ?? (object)r, "index", i.ToString());
						}
					}
					else if (v == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsRef(ft.GetGenericArguments()[0]))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
				foreach (GameObject go in declared.Concat(made).ToArray())
					foreach (Component k in go.GetComponents<Component>()) Enqueue(k, queue, seen, true);
			}
			declared = made = null;
		}

		static void Enqueue(Component c, Queue<Component> q, HashSet<Component> seen, bool defaults)
		{
			if (IsGameType(c.GetType()) && seen.Add(c))
			{
				if (defaults) ApplyDefaults(c);
				q.Enqueue(c);
			}
		}

		/// Unity's serializer leaves no inspector string null: every one of the objects' game components
		/// (pool templates included) gets "" where its code left null.
		public static void EmptyStrings(IEnumerable<GameObject> roots)
		{
			foreach (GameObject root in roots)
				foreach (Component c in root.GetComponentsInChildren<Component>(true))
					if (IsGameType(c.GetType()))
						foreach (FieldInfo f in Fields(c.GetType()).Where(f => f.FieldType == typeof(string) && f.GetValue(c) == null))
							f.SetValue(c, "");
		}

		/// The class-wide designer values, for a component that has just joined the scene.
		public static void ApplyDefaults(Component c)
		{
			foreach (var kv in Values)
				if (kv.Key.StartsWith(c.GetType().Name + ".")) SetMember(c, kv.Key.Substring(kv.Key.IndexOf('.') + 1), kv.Value);
		}

		static GameObject GoOf(object r) { return r as GameObject ?? ((Component)r).gameObject; }

		/// The scene object for a field: the nearest object of that name under the owner, the declared object of that name (unless
		/// it sits inside another controller that has a field of that name), the one declared object with
		/// that game type, or a new child.
		static object Resolve(GameObject owner, string field, string name, Type type, bool off)
		{
			GameObject go = Nearest(owner.transform, name);
			if (go == null)
			{
				var named = declared.Where(d => d.name == name).ToList();
				if (named.Count == 1 && !Reserved(named[0], owner, field)) go = named[0];
			}
			if (go == null && IsGameType(type))
			{
				var carriers = declared.Where(d => d.GetComponent(type) != null).ToList();
				if (carriers.Count == 1) go = carriers[0];
			}
			if (go == null)
			{
				go = NewChild(owner, name);
				if (off) go.SetActive(false);
			}
			return Component(go, type);
		}

		/// The one object of that name at the smallest depth under t (none if that depth has several).
		static GameObject Nearest(Transform t, string name)
		{
			var level = new List<Transform> { t };
			while (level.Count > 0)
			{
				var next = level.SelectMany(x => Enumerable.Range(0, x.childCount).Select(x.GetChild)).ToList();
				var hits = next.Where(x => x.name == name).ToList();
				if (hits.Count > 0) return hits.Count == 1 ? hits[0].gameObject : null;
				level = next;
			}
			return null;
		}

		/// Whether x belongs to another controller: an ancestor (below any shared one with the owner)
		/// carries a game component with a field of that name.
		static bool Reserved(GameObject x, GameObject owner, string field)
		{
			for (Transform t = x.transform.parent; t != null; t = t.parent)
			{
				if (t.gameObject == owner || owner.transform.IsChildOf(t)) return false;
				foreach (Component c in t.GetComponents<Component>())
					if (IsGameType(c.GetType()) && c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public) != null) return true;
			}
			return false;
		}

		/// The object itself for a GameObject field, else its component of that type (added if missing).
		public static object Component(GameObject go, Type type)
		{
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			Component c = go.GetComponent(type);
			if (c == null)
			{
				Type ct = Concrete.TryGetValue(type, out Type k) ? k : type;
				c = go.AddComponent(ct);
			}
			return c;
		}

		/// A child object; the wiring then wires its components too.
		public static GameObject NewChild(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = Vector3.zero;
			made?.Add(go);
			return go;
		}

		static void AddChildren(GameObject go, string spec)
		{
			foreach (string item in spec.Split(' '))
			{
				string[] p = item.Split(':');
				if (go.transform.Find(p[0]) != null) continue;
				Component(NewChild(go, p[0]), FindType(p[1]));
			}
		}

		// ---- values ----

		/// Sets a field or property of the target from its text form.
		public static void SetMember(object target, string member, string text)
		{
			Type t = target.GetType();
			FieldInfo f = t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) { f.SetValue(target, Convert(text, f.FieldType)); return; }
			PropertyInfo p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public);
			if (p != null && p.CanWrite) { p.SetValue(target, Convert(text, p.PropertyType)); return; }
			throw new ArgumentException(t.Name + " has no member " + member);
		}

		public static bool HasMember(object target, string member)
		{
			Type t = target.GetType();
			return t.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null
				|| t.GetProperty(member, BindingFlags.Instance | BindingFlags.Public)?.CanWrite == true;
		}

		/// Text to a value of the type: numbers, bool, string, enums, vectors as "x,y,z", arrays as "a;b".
		public static object Convert(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(Vector3) || t == typeof(Vector2))
			{
				float[] n = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
				var v = new Vector3(n[0], n.Length > 1 ? n[1] : 0, n.Length > 2 ? n[2] : 0);
				return t == typeof(Vector3) ? (object)v : new Vector2(v.x, v.y);
			}
			if (t.IsArray)
			{
				string[] parts = s.Length == 0 ? new string[0] : s.Split(';');
				Array a = Array.CreateInstance(t.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i], t.GetElementType()), i);
				return a;
			}
			return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
	}
}
