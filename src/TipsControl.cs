/*
 * Shows a tip label and can highlight a widget by reparenting it under this object; Hide then puts
 * the widget back under its old parent and resets the label.
 */
using UnityEngine;

public class TipsControl : MonoBehaviour {
	public UILabel label;
	public UILabel label2;
	public UIWidget frontWidget;
	Transform cachedParent;

	public void Show(string tips){
		label.text = tips;
		gameObject.SetActive(true);
	}
	public void ShowPositive(string tips,Vector3 relativePos){
		label.transform.localPosition = frontWidget.transform.localPosition + relativePos;
		ShowHighLight(tips);
	}

	public void ShowPositive2(string tips,Vector3 relativePos){
		label.transform.localPosition = frontWidget.transform.localPosition + relativePos;
		ShowHighLight(tips);
		label2.gameObject.SetActive(true);
	}

	public void ShowHighLight(string tips){
		// The check stops a second highlight call from caching this object as the parent to
		// restore.
		if (frontWidget.transform.parent != transform) cachedParent = frontWidget.transform.parent;
		frontWidget.transform.parent = transform;
		frontWidget.ParentHasChanged();
		Show(tips);
	}

	public void Hide(){
		gameObject.SetActive(false);
		label2.gameObject.SetActive(false);
		// This is set only after a highlight, so hiding a plain Show leaves the widget where it
		// is.
		if (cachedParent) {
			frontWidget.transform.parent = cachedParent;
			frontWidget.ParentHasChanged();
			label.transform.localPosition=Vector3.zero;
			cachedParent = null;
		}
	}
}
