// Stand-in of Unity's engine for this project: Screen (a portrait phone screen of 640 x 1136 pixels).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}
}
