// Stand-in of NGUI's UIScrollView: Scroll moves the content along its axis.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }
	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;
	/// Pixels the content moves for one unit of scrolled amount.
	public float pixelsPerUnit = 100f;

	/// Like a mouse wheel turn of delta: the content moves by delta * scrollWheelFactor * pixelsPerUnit.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		float d = delta * scrollWheelFactor * pixelsPerUnit;
		transform.localPosition += movement == Movement.Horizontal ? new Vector3(d, 0, 0) : new Vector3(0, -d, 0);
	}
}
