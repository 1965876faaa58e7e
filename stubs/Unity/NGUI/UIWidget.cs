// Stand-in of NGUI's widgets (UIWidget, UILabel, UISprite): state only, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	int mDepth;
	/// The nearest widget above this one, found again by ParentHasChanged.
	internal UIWidget parentWidget;

	public float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// Whole-pixel position and a scale of one (signs kept); with no atlas here, the size stays as it is.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition, s = transform.localScale;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}

	/// Called after the transform was moved under another parent: looks up the widget above it again.
	public void ParentHasChanged()
	{
		Transform t = transform.parent;
		parentWidget = null;
		while (t != null && parentWidget == null) { parentWidget = t.GetComponent<UIWidget>(); t = t.parent; }
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	public bool supportEncoding = true;
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	string mSpriteName;
	float mFillAmount = 1f;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
