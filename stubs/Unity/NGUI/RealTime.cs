// Stand-in of NGUI's RealTime: clocks that go on while Time.timeScale is 0.
using UnityEngine;

public class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
