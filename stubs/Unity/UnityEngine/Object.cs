// Stand-in of Unity's engine for this project: UnityEngine.Object (null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		/// Identity (and a destroyed object equals null), so that lists and dictionaries keep telling objects apart.
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Instantiate: deep copy of the GameObject tree ----
		// Each component is copied field by field (public and private, base classes too); references to objects and
		// components inside the copied tree then point at their copies, also inside arrays, List<>s, the game's own
		// structs and [Serializable] classes (all copied anew; Dictionary<,>s too). Events/delegates are not copied.
		// Awake/OnEnable run on the copy if it is active.
		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
		/// Called on a fresh copy made by Instantiate: clear the engine's own per-instance state.
		internal virtual void ResetCopiedState() { destroyed = false; instanceId = nextId++; }

		static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object o = original.ShallowCopy();
				o.ResetCopiedState();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var comps = new List<Component>();
			GameObject copy;
			PlayerLoop.deferLifecycle++;
			try
			{
				copy = CopyTree(srcGo, null, map, comps);
				foreach (Component c in comps) RemapFields(c, map);
				copy.name = srcGo.name + "(Clone)";
				if (place) { copy.transform.position = pos; copy.transform.rotation = rot; }
				else { copy.transform.position = srcGo.transform.position; copy.transform.rotation = srcGo.transform.rotation; }
			}
			finally { PlayerLoop.deferLifecycle--; }
			PlayerLoop.SyncTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> comps)
		{
			var go = new GameObject(src.name, src);
			map[src] = go;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.localPos = st.localPos; t.localRot = st.localRot; t.localScl = st.localScl;
			if (parent != null) t.Attach(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var cc = (Component)c.ShallowCopy();
				cc.ResetCopiedState();
				map[c] = cc;
				comps.Add(cc);
				go.Attach(cc);
			}
			foreach (Transform ch in st.children.ToArray()) CopyTree(ch.gameObject, t, map, comps);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		/// The instance fields of the type that the copy must look at (engine classes' own fields excluded).
		static FieldInfo[] CopyFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.FieldType.IsPrimitive && f.FieldType != typeof(string)) list.Add(f);
				return fieldCache[type] = list.ToArray();
			}
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in CopyFields(target.GetType()))
			{
				object v = f.GetValue(target);
				if (v == null) continue;
				if (v is Delegate) { f.SetValue(target, null); continue; } // Unity does not copy events and delegates
				object nv = Remap(v, f.FieldType, map);
				if (!ReferenceEquals(nv, v) || f.FieldType.IsValueType) f.SetValue(target, nv);
			}
		}

		static object Remap(object v, Type declared, Dictionary<object, object> map)
		{
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			if (v is Array arr && arr.Rank == 1)
			{
				var na = (Array)arr.Clone();
				Type et = arr.GetType().GetElementType();
				if (!et.IsPrimitive && et != typeof(string))
					for (int i = 0; i < na.Length; i++) { object e = na.GetValue(i); if (e != null) na.SetValue(RemapElement(e, map), i); }
				return na;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var src = (IList)v;
				var nl = (IList)Activator.CreateInstance(vt, src.Count);
				foreach (object e in src) nl.Add(e == null ? null : RemapElement(e, map));
				return nl;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				return Activator.CreateInstance(vt, v);
			if (vt.IsValueType && !vt.IsPrimitive && !vt.IsEnum && vt.Namespace != "UnityEngine" && vt.Namespace != "System")
			{
				// a struct of the game's own: its fields may hold references into the tree
				object boxed = v;
				RemapFields(boxed, map);
				return boxed;
			}
#pragma warning disable SYSLIB0050 // [Serializable] is what Unity's serializer looks at
			if (!vt.IsValueType && (vt.Attributes & TypeAttributes.Serializable) != 0 && vt.Namespace == null)
			{
				// a [Serializable] class of the game's own, held by value in Unity: copied with the component
				object copy = vt.GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				RemapFields(copy, map);
				return copy;
			}
#pragma warning restore SYSLIB0050
			return v;
		}

		static object RemapElement(object e, Dictionary<object, object> map)
		{
			if (e is Object) return map.TryGetValue(e, out object m) ? m : e;
			return e;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			PlayerLoop.QueueDestroy(obj, t);
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindObjectsOfType(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in PlayerLoop.allObjects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
