// Stand-in of Unity's engine for this project: the player loop and its host hooks (not Unity API).
// Frame order: Start (pending) -> Update -> coroutines -> invokes -> LateUpdate -> OnGUI -> physics triggers
// -> WaitForEndOfFrame coroutines -> destroy queue -> pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		/// <summary>
		/// Every frame advances the clock by this fixed 1/30 s, whatever time the frame takes to
		/// compute, whereas Unity's frame time follows real elapsed time.
		/// </summary>
		public const double FrameTime = 1.0 / 30.0;
		const double Eps = 1e-4; // due times within this of the clock count as reached

		// ---- host hooks ----
		/// Set by the start program: builds a scene's objects by name (lifecycle waits until it returns).
		public static Action<string> sceneBuilder;
		/// Exceptions caught in callbacks (each is printed with its stack).
		public static int exceptionCount;
		/// What Input.mousePosition returns.
		public static Vector3 mousePosition;
		/// Set by Application.Quit().
		public static bool quitRequested;
		/// What Application.internetReachability returns.
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// Input.GetKeyDown(k) is true during the next frame only.
		public static void PressKey(KeyCode k) { Input.queued.Add(k); }

		public static IEnumerable<GameObject> Roots()
		{
			var r = new List<GameObject>();
			foreach (GameObject go in allObjects) if (!go.destroyed && go.transform.parentT == null) r.Add(go);
			return r;
		}

		/// Each frame also gives 1 ms of real time, so that replies arriving on background threads (sockets) land
		/// between frames as they would on a phone, however fast the frames compute.
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds * 30f - 1e-4f);
			for (int i = 0; i < n; i++) { Frame(); System.Threading.Thread.Sleep(1); }
		}

		/// Destroys the scene's objects, names the scene, builds it through sceneBuilder;
		/// Awake/OnEnable of the new objects run once the builder has returned, as Unity does after loading a scene.
		public static void LoadSceneNow(string name)
		{
			pendingLoad = null;
			foreach (GameObject root in Roots()) DestroyNow(root);
			Compact();
			Application.loadedLevelName = name;
			Time.levelLoadTime = Time.timeD;
			deferLifecycle++;
			try { sceneBuilder?.Invoke(name); }
			catch (Exception e) { Report(e); }
			finally { deferLifecycle--; }
			foreach (GameObject root in Roots()) SyncTree(root); // a no-op for what was already up to date
		}

		/// Destroys every object and resets time, input, invokes, coroutines and pending loads (for tests).
		public static void Reset()
		{
			foreach (GameObject root in Roots()) DestroyNow(root);
			allObjects.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear();
			destroyQueue.Clear(); sceneOps.Clear(); Physics2D.ResetState(); Camera.all.Clear();
			pendingLoad = null; deferLifecycle = 0;
			exceptionCount = 0; quitRequested = false; mousePosition = Vector3.zero;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.loadedLevelName = "";
			Time.ResetState(); Input.ResetState();
		}

		/// One frame of 1/30 s (scaled by Time.timeScale).
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();

			var starting = pendingStart.ToArray();
			pendingStart.Clear();
			foreach (MonoBehaviour mb in starting)
			{
				mb.startQueued = false;
				if (mb.destroyed || !mb.live || mb.started) continue;
				mb.started = true;
				MethodInfo m = Methods(mb.GetType()).Start;
				if (m != null && Call(mb, m, null) is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
			}

			CallAll(t => t.Update);
			RunCoroutines(false);
			RunInvokes();
			CallAll(t => t.LateUpdate);
			CallAll(t => t.OnGUI);
			// Trigger callbacks come after Update, LateUpdate and OnGUI here, whereas Unity runs
			// 2D physics and OnTriggerEnter2D in the fixed-step physics pass before Update.
			Physics2D.DetectTriggers();
			RunCoroutines(true);

			if (destroyQueue.Count > 0)
			{
				var due = destroyQueue.FindAll(d => d.due <= Time.timeD + Eps);
				destroyQueue.RemoveAll(d => d.due <= Time.timeD + Eps);
				foreach (var d in due) DestroyNow(d.obj);
			}

			foreach (SceneLoadOperation op in sceneOps.ToArray())
			{
				// Progress here rises on a fixed schedule of 0.1 per frame, reaching 0.9 after
				// nine frames, and the scene is then loaded in one call; in Unity, progress
				// follows the real loading work. For example, with allowSceneActivation true from
				// the start, the ninth frame after the request loads the scene and sets progress
				// to 1.
				if (op.steps < 9) op.steps++;
				op.SetProgress(op.steps >= 9 ? 0.9f : op.steps * 0.1f);
				if (op.steps >= 9 && op.allowSceneActivation)
				{
					sceneOps.Remove(op);
					LoadSceneNow(op.scene);
					op.SetProgress(1f);
					op.SetDone();
					break;
				}
			}
			if (pendingLoad != null) LoadSceneNow(pendingLoad);
			Input.EndFrame();
			Compact();
		}

		// ---- engine state ----
		internal static readonly List<GameObject> allObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static int deferLifecycle;
		internal static string pendingLoad;
		internal static readonly List<SceneLoadOperation> sceneOps = new List<SceneLoadOperation>();

		static void Compact()
		{
			allObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- lifecycle ----
		/// Brings a behaviour's Awake/OnEnable/OnDisable up to date with its object's activation and `enabled`.
		internal static void Sync(MonoBehaviour mb)
		{
			if (deferLifecycle > 0 || mb.destroyed || mb.go == null) return;
			bool active = mb.go.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				MethodInfo awake = Methods(mb.GetType()).Awake;
				if (awake != null) Call(mb, awake, null);
				if (mb.destroyed) return;
				active = mb.go.activeInHierarchy;
			}
			bool want = active && mb.enabled && mb.awoken;
			if (want && !mb.live)
			{
				mb.live = true;
				MethodInfo m = Methods(mb.GetType()).OnEnable;
				if (m != null) Call(mb, m, null);
				if (mb.live && !mb.started && !mb.startQueued) { mb.startQueued = true; pendingStart.Add(mb); }
			}
			else if (!want && mb.live)
			{
				mb.live = false;
				MethodInfo m = Methods(mb.GetType()).OnDisable;
				if (m != null) Call(mb, m, null);
			}
			if (!active && mb.routines != null && mb.routines.Count > 0) StopCoroutines(mb, c => true);
		}

		internal static void SyncTree(GameObject go)
		{
			if (deferLifecycle > 0 || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) Sync(mb);
				else if (c is Collider2D col) col.RestartContacts();
			}
			foreach (Transform ch in go.transform.children.ToArray()) SyncTree(ch.gameObject);
		}

		static void CallAll(Func<TypeMethods, MethodInfo> pick)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.live || !mb.started) continue;
				MethodInfo m = pick(Methods(mb.GetType()));
				if (m != null) Call(mb, m, null);
			}
		}

		// ---- destroy ----
		struct Doomed { public Object obj; public double due; }
		static readonly List<Doomed> destroyQueue = new List<Doomed>();

		internal static void QueueDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new Doomed { obj = obj, due = Time.timeD + Math.Max(0f, delay) });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				MarkDying(go);
				SyncTree(go); // OnDisable of what was enabled, coroutines stopped
				DestroyTree(go);
				go.transform.Detach();
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c) DestroyComponent(c);
			else obj.destroyed = true;
		}

		static void MarkDying(GameObject go)
		{
			go.dying = true;
			foreach (Transform ch in go.transform.children) MarkDying(ch.gameObject);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
			go.transform.OnDetach();
			go.transform.destroyed = true;
			go.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.live)
				{
					mb.live = false;
					MethodInfo m = Methods(mb.GetType()).OnDisable;
					if (m != null) Call(mb, m, null);
				}
				if (mb.awoken)
				{
					MethodInfo m = Methods(mb.GetType()).OnDestroy;
					if (m != null) Call(mb, m, null);
				}
				CancelInvokes(mb, null);
				StopCoroutines(mb, r => true);
			}
			c.OnDetach();
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		// ---- reflection, cached per type ----
		internal sealed class TypeMethods
		{
			public MethodInfo Awake, OnEnable, OnDisable, Start, Update, LateUpdate, OnGUI, OnDestroy, OnTriggerEnter2D;
			public readonly Dictionary<string, MethodInfo[]> byName = new Dictionary<string, MethodInfo[]>();
		}
		static readonly Dictionary<Type, TypeMethods> typeMethods = new Dictionary<Type, TypeMethods>();

		internal static TypeMethods Methods(Type type)
		{
			if (typeMethods.TryGetValue(type, out TypeMethods tm)) return tm;
			tm = new TypeMethods();
			typeMethods[type] = tm;
			tm.Awake = Find(tm, type, "Awake", 0); tm.OnEnable = Find(tm, type, "OnEnable", 0); tm.OnDisable = Find(tm, type, "OnDisable", 0);
			tm.Start = Find(tm, type, "Start", 0); tm.Update = Find(tm, type, "Update", 0); tm.LateUpdate = Find(tm, type, "LateUpdate", 0);
			tm.OnGUI = Find(tm, type, "OnGUI", 0); tm.OnDestroy = Find(tm, type, "OnDestroy", 0);
			tm.OnTriggerEnter2D = Find(tm, type, "OnTriggerEnter2D", 1);
			return tm;
		}

		/// The most derived instance method of that name (private ones and base classes' included) with that many
		/// parameters (0 or 1); paramCount -1 = prefer 0 parameters, then 1; -2 = prefer 1, then 0.
		internal static MethodInfo Find(TypeMethods tm, Type type, string name, int paramCount)
		{
			if (!tm.byName.TryGetValue(name, out MethodInfo[] found))
			{
				found = new MethodInfo[2];
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						int n = m.GetParameters().Length;
						if (n <= 1 && found[n] == null) found[n] = m;
					}
				tm.byName[name] = found;
			}
			if (paramCount >= 0) return found[paramCount];
			return paramCount == -1 ? found[0] ?? found[1] : found[1] ?? found[0];
		}

		/// Calls a callback; an exception is printed and counted, and the frame goes on.
		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (Exception e) { Report(e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			exceptionCount++;
			Debug.LogException(e);
		}

		static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			Type pt = ps[0].ParameterType;
			if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
			return new[] { value };
		}

		/// SendMessage on one object: every behaviour having the method (disabled ones too); an IEnumerator result runs as a coroutine.
		internal static bool SendTo(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				MethodInfo m = Find(Methods(mb.GetType()), mb.GetType(), name, value != null ? -2 : -1);
				if (m == null) continue;
				any = true;
				if (Call(mb, m, Args(m, value)) is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
			}
			return any;
		}

		// ---- invokes ----
		internal sealed class InvokeEntry { public MonoBehaviour mb; public string name; public double due, rate; public bool cancelled; }
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			if (mb.destroyed) return;
			var e = new InvokeEntry { mb = mb, name = name, due = Time.timeD + Math.Max(0f, delay), rate = rate };
			invokes.Add(e);
			(mb.invokes ??= new List<InvokeEntry>()).Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour mb, string name)
		{
			if (mb.invokes == null) return;
			foreach (InvokeEntry e in mb.invokes) if (name == null || e.name == name) e.cancelled = true;
			mb.invokes.RemoveAll(e => e.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			if (mb.invokes == null) return false;
			foreach (InvokeEntry e in mb.invokes) if (!e.cancelled && (name == null || e.name == name)) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				for (int guard = 0; guard < 1000 && !e.cancelled && e.due <= Time.timeD + Eps; guard++)
				{
					if (e.rate < 0) e.cancelled = true; else e.due += Math.Max(e.rate, 1e-3);
					if (e.mb.destroyed) { e.cancelled = true; break; }
					MethodInfo m = Find(Methods(e.mb.GetType()), e.mb.GetType(), e.name, 0);
					if (m == null)
					{
						Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
						e.cancelled = true;
						break;
					}
					Call(e.mb, m, null);
					if (e.rate <= 0) break;
				}
				if (e.cancelled) e.mb.invokes?.Remove(e);
			}
		}

		// ---- coroutines ----
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<Type, PropertyInfo> isDoneProps = new Dictionary<Type, PropertyInfo>();

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null) return null;
			if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb };
			c.stack.Push(routine);
			(mb.routines ??= new List<Coroutine>()).Add(c);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			if (mb.routines == null) return;
			foreach (Coroutine c in mb.routines) if (which(c)) c.done = true;
			mb.routines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); Finish(c); return; }
				if (c.done) return; // stopped from inside
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitOn = y;
				c.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			c.owner.routines?.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waitOn;
			if (w is WaitForEndOfFrame || c.yieldFrame >= Time.frameCount) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return Time.timeD + Eps >= c.resumeAt;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			PropertyInfo p;
			lock (isDoneProps)
			{
				if (!isDoneProps.TryGetValue(w.GetType(), out p))
				{
					// A yielded object of a type not handled above waits until its public bool
					// isDone is true, and resumes on the next frame when it has no such property;
					// Unity instead waits one frame for any object it does not recognise.
					p = w.GetType().GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
					if (p != null && p.PropertyType != typeof(bool)) p = null;
					isDoneProps[w.GetType()] = p;
				}
			}
			return p == null || (bool)p.GetValue(w);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			var ready = new List<Coroutine>();
			foreach (Coroutine c in coroutines)
				if (!c.done && (endOfFrame ? c.waitOn is WaitForEndOfFrame : Ready(c))) ready.Add(c);
			foreach (Coroutine c in ready)
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				Step(c);
			}
		}
	}
}
