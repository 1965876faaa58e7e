// Stand-in of Unity's engine for this project: PlayerPrefs, kept in a text file (GAME_PREFS, default prefs.txt
// in the working directory), read on first use and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, object> values;
		static string path;

		/// Host hook: forget what was read; the next access reads the file GAME_PREFS names now.
		public static void Reload() { lock (gate) { values = null; path = null; } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		/// A value stored with another type reads as the default, as in Unity.
		static T Get<T>(string key, T defaultValue)
		{
			lock (gate)
			{
				Load();
				object v;
				return values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");
			lock (gate) { Load(); values[key] = value; Write(); }
		}

		// File: one entry a line, "<i|s> <escaped key> <escaped value>".
		static void Load()
		{
			if (values != null) return;
			path = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_PREFS") is string p && p != "" ? p : "prefs.txt");
			values = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] f = line.Split(' ');
				if (f.Length != 3) continue;
				string key = Uri.UnescapeDataString(f[1]), val = Uri.UnescapeDataString(f[2]);
				int i;
				if (f[0] == "i" && int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i;
				else if (f[0] == "s") values[key] = val;
			}
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var kv in values)
			{
				string type = kv.Value is int ? "i" : "s";
				string val = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append(' ').Append(Uri.EscapeDataString(kv.Key)).Append(' ').Append(Uri.EscapeDataString(val)).Append('\n');
			}
			string dir = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, path, true);
		}
	}
}
