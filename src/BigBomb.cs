using UnityEngine;

/// <summary>
/// Start of the big bomb (bomb type 2). Its damage comes from BigBombHurt on the same prefab.
/// </summary>
public class BigBomb : MonoBehaviour
{
	public float shakeX = 1.5f;
	public int shakeTimes = 8;

	public void Init()
	{
		GameControl.instance.sCamera.Shake(shakeX, shakeTimes);
	}
}
