using UnityEngine;

/// <summary>
/// Scrolls the background pieces down. objs holds two pairs, 0/2 and 1/3: each piece of a pair
/// sits pieceHeight above its twin, and a piece that has left the screen below is put back
/// pieceHeight above its twin. objCount says how many pairs the scene uses.
/// </summary>
public class MoveBackGround : MonoBehaviour
{
	public GameObject[] objs;
	public int objCount;
	public float speed = 50;
	public float pieceHeight = 113.6f;

	private float factor = 0.2f;

	public void SetSpeed(float factor)
	{
		this.factor = factor;
	}

	/// <summary>
	/// Shows the pairs in use, from the places the scene gave them.
	/// </summary>
	public void Reset()
	{
		for (int i = 0; i < objs.Length; i++)
		{
			objs[i].SetActive(i % 2 < objCount);
		}
	}

	void Update()
	{
		float delta = speed * factor * Time.deltaTime;
		for (int i = 0; i < objs.Length; i++)
		{
			if (!objs[i].activeSelf)
				continue;
			Transform t = objs[i].transform;
			Vector3 pos = t.localPosition - new Vector3(0, delta, 0);
			if (pos.y < -pieceHeight)
			{
				pos.y += 2 * pieceHeight;
			}
			t.localPosition = pos;
		}
	}
}
