// Stand-in of NGUI's UICamera: the touches the host program reports, and the camera the UI sees.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// One touch; pos reads (and writes) the host's touchPositions entry of its index.
	public class MouseOrTouch
	{
		internal int index;
		public Vector2 pos { get { return touchPositions[index]; } set { touchPositions[index] = value; } }
	}

	/// Set by the host: how many fingers touch now.
	public static int touchCount;
	/// Set by the host: the screen position of each finger.
	public static Vector2[] touchPositions = new Vector2[5];
	static MouseOrTouch[] touches = new MouseOrTouch[5];

	public static MouseOrTouch GetTouch(int i)
	{
		return touches[i] ?? (touches[i] = new MouseOrTouch { index = i });
	}

	public static Camera currentCamera { get { return Camera.main; } }
}
