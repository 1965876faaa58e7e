/*
 * Represents one point of a tree. A click passes the point's index and cached transform to
 * GeniusController, and UpdatePoint shows a level on a label and on every child progress bar.
 */
using UnityEngine;


public class GeniusPoint : MonoBehaviour {
	public int index;
	private bool isPressed = false;
	private float pressTime = 0;
	private float longPressTime = 0.3f;
	private UILabel point;
	public int pointNum;
	private UIProgressBar[] bars;
	private Transform mTrans;
	void Awake(){
		mTrans = transform;
	}
	void OnClick()
	{
		GeniusController.Instance.ClickGenius(index,mTrans);
	}
	public void UpdatePoint(int num)
	{
		pointNum = num;
		if(point == null)
		{
			point = transform.FindChild("LvLabel").GetComponent<UILabel>();
		}
		if(bars == null)
		{
			bars = GetComponentsInChildren<UIProgressBar>();
		}
		foreach (UIProgressBar bar in bars) {
			// The level is drawn as a fraction of five, so 3 fills each bar to 0.6. The label and
			// bars are looked up on the first call and reused afterwards.
			bar.value = (float)num/5;
		}
		
		point.text = num.ToString();
	}
}
