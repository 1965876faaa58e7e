// Stand-in of Unity's engine for this project: Application (scene loading, quit), AsyncOperation, NetworkReachability.
namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; protected internal set; }
		public virtual float progress { get; protected internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// Application.LoadLevelAsync's operation: progress climbs over frames to 0.9, then the scene switches
	/// (end of frame) once allowSceneActivation is true.
	internal sealed class SceneLoadOperation : AsyncOperation
	{
		internal string scene;
		internal int steps;
		internal void SetProgress(float p) { progress = p; }
		internal void SetDone() { isDone = true; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get { return PlayerLoop.internetReachability; } }

		/// Loads the scene at the end of the current frame.
		public static void LoadLevel(string name) { PlayerLoop.pendingLoad = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new SceneLoadOperation { scene = name };
			PlayerLoop.sceneOps.Add(op);
			return op;
		}
		public static void Quit() { PlayerLoop.quitRequested = true; }
	}
}
