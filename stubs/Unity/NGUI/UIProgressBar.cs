// Stand-in of NGUI's UIProgressBar and UISlider: a value in 0..1, nothing is drawn.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}
