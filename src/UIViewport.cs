using UnityEngine;

/// <summary>
/// Attaching this script to camera will automate its placement and rectangle sizes given the specified topLeft and bottomRight anchors.
/// The bounds will then be used by scripts such as UIDraggablePanel or UIPanel to clip its contents.
/// NOTE: The Viewport Camera's forward must point towards a Forward direction UI Camera (which is the most common).
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera"), ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft, bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
	
			// The rect is in normalized viewport units from the bottom-left. x comes from topLeft
			// and y from bottomRight. For example, anchors at screen (100, 500) and (300, 200) on
			// a 1000x1000 screen give (0.1, 0.2, 0.2, 0.3).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			
			// The orthographic size scales with the viewport's height fraction, so fullSize is the
			// size at full screen height.
			float size = fullSize * rect.height;
			
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
