// Stand-in of the Unity player (scenes built in code): the typed commands that stand for the phone's
// touches, keys and NGUI buttons. Each command runs at least one frame after it applies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace UnityPlayerHost
{
	public static class Commands
	{
		/// Set by `quit`.
		public static bool quit;
		static int fingers;

		public static readonly string Help =
			"call <object> <Method> [arg] | click <object> | press <x> <y> | release | drag <dx> <dy> | fingers <n> | " +
			"key <KeyCode> | gui <n> | wait <seconds> | show [object] | scene | quit";

		/// Back to no touch and no pending quit (the engine's own state is PlayerLoop.Reset's).
		public static void Reset()
		{
			quit = false;
			fingers = 0;
			UICamera.touchCount = 0;
			for (int i = 0; i < UICamera.touchPositions.Length; i++) UICamera.touchPositions[i] = Vector2.zero;
		}

		/// Runs one command line and returns all it printed (its own output and what the game logged meanwhile).
		public static string Execute(string line)
		{
			var log = new StringWriter();
			TextWriter old = Console.Out;
			Console.SetOut(new Tee(old, log));
			try { Run(line.Trim()); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			finally { Console.SetOut(old); }
			return log.ToString();
		}

		static void Run(string line)
		{
			string[] a = line.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0) return;
			switch (a[0])
			{
				case "call":
					Need(a, 3);
					GameObject target = Find(a[1]);
					// BillingResult's Result… handlers are the payment SDK's answers, not buttons: no purchase is typed.
					if (target.GetComponent<BillingResult>() != null && a[2].StartsWith("Result"))
						throw new ArgumentException("'" + a[2] + "' is the payment SDK's answer, not a button");
					Send(target, a[2], a.Length > 3 ? a[3] : null);
					break;
				case "click":
					Need(a, 2);
					Find(a[1]).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					break;
				case "press":
					Need(a, 3);
					Vector2 p = new Vector2(F(a[1]), F(a[2]));
					UICamera.touchPositions[0] = p;
					PlayerLoop.mousePosition = new Vector3(p.x, p.y, 0);
					SetFingers(Math.Max(fingers, 1));
					Touch()?.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
					break;
				case "release":
					SetFingers(0);
					Touch()?.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					break;
				case "drag":
					Need(a, 3);
					Vector2 d = new Vector2(F(a[1]), F(a[2]));
					UICamera.touchPositions[0] += d;
					PlayerLoop.mousePosition += new Vector3(d.x, d.y, 0);
					int had = fingers;
					if (had == 0) SetFingers(1);   // a drag is a finger on the screen
					Touch()?.SendMessage("OnDrag", d, SendMessageOptions.DontRequireReceiver);
					PlayerLoop.Frame();
					if (had == 0) SetFingers(0);
					return;
				case "fingers":
					Need(a, 2);
					SetFingers(int.Parse(a[1]));
					break;
				case "key":
					Need(a, 2);
					PlayerLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
					break;
				case "gui":
					Need(a, 2);
					GUILayout.pendingClick = int.Parse(a[1]);
					break;
				case "wait":
					Need(a, 2);
					PlayerLoop.Run(Mathf.Max(F(a[1]), 1f / 30f));
					return;
				case "show":
					Console.Write(Show(a.Length > 1 ? Find(a[1]) : null));
					break;
				case "scene":
					Console.WriteLine(Application.loadedLevelName);
					break;
				case "quit":
					quit = true;
					return;
				default:
					throw new ArgumentException("unknown command '" + a[0] + "'; commands: " + Help);
			}
			PlayerLoop.Frame();
		}

		static void Need(string[] a, int n) { if (a.Length < n) throw new ArgumentException("usage: " + Help); }
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// The finger count from now on; fingers beyond the first touch 60 pixels apart to its right.
		static void SetFingers(int n)
		{
			fingers = n;
			UICamera.touchCount = n;
			for (int i = 1; i < UICamera.touchPositions.Length; i++) UICamera.touchPositions[i] = UICamera.touchPositions[0] + new Vector2(60 * i, 0);
		}

		/// The object the touches go to: the one with TouchControl (the battle's touch area), if the scene has one.
		static GameObject Touch()
		{
			return All().Select(g => g.GetComponent<TouchControl>()).FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
		}

		/// SendMessage with the argument converted to what the receiving method takes.
		static void Send(GameObject go, string method, string arg)
		{
			if (arg == null) { go.SendMessage(method); return; }
			object value = arg;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == 1);
				if (m != null) { value = Wiring.Convert(arg, m.GetParameters()[0].ParameterType); break; }
			}
			go.SendMessage(method, value);
		}

		// ---- finding objects ----

		static IEnumerable<GameObject> All()
		{
			var stack = new Stack<Transform>(PlayerLoop.Roots().Reverse().Select(g => g.transform));
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				yield return t.gameObject;
				for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
			}
		}

		static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

		/// An object by name, or by the end of its path ("a/b"): active ones first, then inactive ones.
		public static GameObject Find(string name)
		{
			var found = All().Where(g => name.Contains('/') ? ("/" + PathOf(g.transform)).EndsWith("/" + name) : g.name == name).ToList();
			GameObject go = found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
			if (go == null) throw new ArgumentException("no object '" + name + "'");
			return go;
		}

		// ---- show ----

		/// The active objects under root (default: the scene's roots) as an indented tree: label texts,
		/// sprite names, bar values, toggle states, and the positions of the objects outside the UI.
		public static string Show(GameObject root)
		{
			var sb = new StringBuilder();
			if (root != null) Tree(root.transform, 0, sb, true);
			else foreach (GameObject r in PlayerLoop.Roots()) Tree(r.transform, 0, sb, false);
			return sb.ToString();
		}

		static void Tree(Transform t, int depth, StringBuilder sb, bool always)
		{
			if (!t.gameObject.activeInHierarchy && !always) return;
			sb.Append(' ', depth * 2).Append(t.name);
			if (!t.gameObject.activeInHierarchy) sb.Append(" (inactive)");
			foreach (Component c in t.GetComponents<Component>())
			{
				if (c is UILabel l && l.text.Length > 0) sb.Append(" \"").Append(l.text.Replace("\n", "\\n")).Append('"');
				else if (c is UISprite s && !string.IsNullOrEmpty(s.spriteName)) sb.Append(" [").Append(s.spriteName).Append(s.fillAmount < 1 ? " " + N(s.fillAmount) : "").Append(']');
				else if (c is tk2dBaseSprite k && !string.IsNullOrEmpty(k.spriteName)) sb.Append(" [").Append(k.spriteName).Append(']');
				else if (c is UIProgressBar b) sb.Append(" =").Append(N(b.value));
				else if (c is UIToggle g) sb.Append(g.value ? " (on)" : " (off)");
				else if (c is ParticleSystem ps && ps.isPlaying) sb.Append(" (playing)");
			}
			if (t.root.name != "UIRoot" && (t.parent == null || t.localPosition != Vector3.zero))
				sb.Append(" @(").Append(N(t.position.x)).Append(", ").Append(N(t.position.y)).Append(')');
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1, sb, false);
		}

		static string N(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

		/// Writes to both the console and the command's log.
		sealed class Tee : TextWriter
		{
			readonly TextWriter a, b;
			public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
			public override Encoding Encoding { get { return a.Encoding; } }
			public override void Write(char c) { lock (b) { a.Write(c); b.Write(c); } }
			public override void Write(string s) { lock (b) { a.Write(s); b.Write(s); } }
			public override void WriteLine(string s) { lock (b) { a.WriteLine(s); b.WriteLine(s); } }
			public override void Flush() { a.Flush(); }
		}
	}
}
