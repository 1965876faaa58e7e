// The tests' shared helper: one engine stand-in for the whole run, so the tests run one at a time, each on its
// own PlayerPrefs file, with the game's static state as it was before the first test and no engine exception.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityPlayerHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static readonly Lazy<GameServer.Server> server = new Lazy<GameServer.Server>(StartServer);
	static List<KeyValuePair<FieldInfo, object>> statics;
	static readonly LogTail log = new LogTail();
	static bool logging;

	/// A port nothing listens on.
	protected static int ClosedPort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	readonly string prefsFile;

	protected static GameServer.Server Server { get { return server.Value; } }

	protected GameTest()
	{
		if (!logging) { Console.SetOut(log); logging = true; }
		log.Clear();
		_ = Server;
		prefsFile = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N") + ".txt");
		Environment.SetEnvironmentVariable("GAME_PREFS", prefsFile);
		PlayerPrefs.Reload();
		PlayerLoop.Reset();
		Commands.Reset();
		GUILayout.pendingClick = -1;
		RestoreStatics();
		UnityEngine.Random.seed = 12345;
	}

	static GameServer.Server StartServer()
	{
		GameServer.Server s = GameServer.Server.Start(0, 0);
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + s.RankPort);
		Environment.SetEnvironmentVariable("GAME_RESOURCE_URL", "http://127.0.0.1:" + s.HttpPort + "/download/");
		return s;
	}

	/// Every static field of the game's types as it was on first use (arrays cloned), put back before each test.
	static void RestoreStatics()
	{
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(PlayerData).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
			}
		}
		foreach (var s in statics) s.Key.SetValue(null, Copy(s.Value));
	}

	static object Copy(object value) { return value is Array a ? a.Clone() : value; }

	protected void Boot(string scene) { Host.Boot(scene); }

	/// Runs the commands; one that can't run (no such object or command) or whose message reaches no method fails the test.
	protected string Do(params string[] commands)
	{
		var sb = new StringBuilder();
		foreach (string c in commands)
		{
			string output = Commands.Execute(c);
			foreach (string line in output.Split('\n'))
				if (line.StartsWith("error: ") || line.EndsWith("has no receiver!")) Assert.Fail("'" + c + "': " + line);
			sb.Append(output);
		}
		return sb.ToString();
	}

	protected void Wait(float seconds) { PlayerLoop.Run(seconds); }

	/// Frames (with the 1 ms of real time each that PlayerLoop.Run gives) until cond holds or maxSeconds of game time pass.
	protected bool WaitUntil(Func<bool> cond, float maxSeconds)
	{
		for (int i = 0; i < maxSeconds * 30f; i++)
		{
			if (cond()) return true;
			PlayerLoop.Run(1f / 30f);
		}
		return cond();
	}

	/// Frames (1 ms of real time each) until cond holds or realSeconds of real time pass: for what waits on a reply
	/// from the server stand-in, which comes on a background thread whatever the frames do.
	protected bool WaitReply(Func<bool> cond, float realSeconds = 10)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!cond())
		{
			if (clock.Elapsed.TotalSeconds > realSeconds) return false;
			PlayerLoop.Run(1f / 30f);
		}
		return true;
	}

	protected static GameObject Obj(string name) { return Commands.Find(name); }

	/// All the console output of this test so far (engine log, toasts, billing orders), the last 100000 characters at least.
	protected static string Logged() { return log.Tail(int.MaxValue); }

	/// The names of the objects out of a pool now, by the pool's object ("PlanesPool", "ItemsPool", …).
	protected static List<string> Spawned(string pool)
	{
		var names = new List<string>();
		foreach (Transform t in Obj(pool).transform) if (t.gameObject.activeSelf) names.Add(t.name);
		return names;
	}

	/// Whether an object of that name is in the scene and active.
	protected static bool Shown(string name)
	{
		try { return Obj(name).activeInHierarchy; }
		catch (ArgumentException) { return false; }
	}

	protected static T Get<T>(string name) where T : Component { return Obj(name).GetComponent<T>(); }

	public virtual void Dispose()
	{
		int exceptions = PlayerLoop.exceptionCount;
		PlayerLoop.Reset();
		PlayerPrefs.Reload();
		File.Delete(prefsFile);
		Assert.True(exceptions == 0, exceptions + " exception(s) in the engine stand-in; log tail:\n" + log.Tail(6000));
	}

	/// Console output, its last part kept for the failure message.
	sealed class LogTail : TextWriter
	{
		readonly StringBuilder text = new StringBuilder();
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void Write(char c) { lock (text) text.Append(c); }
		public override void Write(string s) { lock (text) { text.Append(s); if (text.Length > 200000) text.Remove(0, 100000); } }
		public void Clear() { lock (text) text.Clear(); }
		public string Tail(int n) { lock (text) return text.Length <= n ? text.ToString() : text.ToString(text.Length - n, n); }
	}
}
