/*
 * Stores this point's index on DrawMap.Instance when the point is clicked.
 */
using UnityEngine;

public class ScorePoint : MonoBehaviour {

    public int index;  //数组从0开始
	void OnClick()
	{
		Debug.Log("ScorePoint OnClick");
		DrawMap.Instance.clickPointIndex = index;
	}
}
