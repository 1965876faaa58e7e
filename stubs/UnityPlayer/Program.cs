// Stand-in of the Unity player (scenes built in code): the start. It builds the first scene, then reads
// typed commands from standard input, one a line, until `quit`, Application.Quit or the end of input.
// Usage: UnityPlayer [first scene, default Start]. Lines starting with # are comments.
using System;
using UnityEngine;

namespace UnityPlayerHost
{
	public static class Host
	{
		/// Resets the engine and the input, and loads the named scene through the scene builder.
		public static void Boot(string scene = "Start")
		{
			PlayerLoop.Reset();
			Commands.Reset();
			PlayerLoop.sceneBuilder = Scenes.Build;
			PlayerLoop.LoadSceneNow(scene);
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Host.Boot(args.Length > 0 ? args[0] : "Start");
			string line;
			while (!PlayerLoop.quitRequested && !Commands.quit && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				Commands.Execute(line);
			}
			if (PlayerLoop.exceptionCount > 0) Console.WriteLine("exceptions: " + PlayerLoop.exceptionCount);
			return 0;
		}
	}
}
