// Stand-in of Unity's engine for this project: Time. All clocks are the player loop's simulated time
// (frames of 1/30 s), realtimeSinceStartup included, so runs are reproducible.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		internal static double timeD, unscaledD, levelLoadTime;   // kept in double so that long runs do not drift

		public static float deltaTime { get; private set; }
		public static float time { get { return (float)timeD; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		/// Scaled time since the current scene was loaded.
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadTime); } }
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0 ? 0 : value; }
		}

		internal static void BeginFrame(double dt)
		{
			frameCount++;
			unscaledDeltaTime = (float)dt;
			unscaledD += dt;
			deltaTime = (float)(dt * scale);
			timeD += dt * scale;
		}

		internal static void ResetState()
		{
			scale = 1f; deltaTime = 0; timeD = 0; unscaledDeltaTime = 0; unscaledD = 0; frameCount = 0; levelLoadTime = 0;
		}
	}
}
