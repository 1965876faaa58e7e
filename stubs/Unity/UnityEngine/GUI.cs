// Stand-in of Unity's engine for this project: GUILayout.Toolbar. Nothing is drawn; the host reports clicks.
namespace UnityEngine
{
	public static class GUILayout
	{
		/// Host hook: the button index clicked, taken by the next Toolbar call; -1 for none.
		public static int pendingClick = -1;

		/// The clicked button's index if a click is pending (and in range), else selected.
		public static int Toolbar(int selected, string[] texts)
		{
			int click = pendingClick;
			pendingClick = -1;
			return click >= 0 && texts != null && click < texts.Length ? click : selected;
		}
	}
}
