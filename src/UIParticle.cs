using UnityEngine;

/// <summary>
/// Runs in the editor too, so the render queue is applied while editing.
/// </summary>
[ExecuteInEditMode]
public class UIParticle : MonoBehaviour
{
	/// <summary>
	/// If checked, the mesh will be generated only once until you uncheck this flag.
	/// Note that if this is checked your prefab will not work properly and may be considered
	/// a prefab error. Always create a temporary object in your scene that contains an enabled
	/// version of the widget, and then uncheck the flag when you have finished editing its parameters.
	/// </summary>

	public bool runOnlyOnce = false;

	/// <summary>
	/// Don't change this.
	/// </summary>

	public int renderQueue = 30000;

	/// <summary>
	/// Applies the queue before the first frame.
	/// </summary>
	void Start() { Update(); }

	void Update ()
	{
		// sharedMaterial changes the material itself, so every renderer using it gets this queue.
		if (renderer != null && renderer.sharedMaterial != null)
			renderer.sharedMaterial.renderQueue = renderQueue;

		// runOnlyOnce takes effect only in play mode; in the editor it keeps updating.
		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}
}
