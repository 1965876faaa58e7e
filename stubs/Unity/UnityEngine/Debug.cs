// Stand-in of Unity's engine for this project: Debug (log lines to standard output).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly object gate = new object();
		static void Write(string text) { lock (gate) Console.Out.WriteLine(text); }

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e) { Write(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace); }
	}
}
