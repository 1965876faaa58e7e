/*
 * Turns UI touch callbacks and per-frame touch counts into static events that other scripts
 * subscribe to. Drags, presses and clicks are forwarded directly. Update reports a hold with
 * several fingers as start, per-frame and end events, and in game mode 2 it tracks a second touch
 * the same way. The static enable flag silences all of this.
 */
using UnityEngine;

public class TouchControl : MonoBehaviour {
	public delegate void OnDragEvent(Vector2 delta);
	public delegate void OnTouchEvent();
	private enum TouchState{
		None,
		Touching
	}

	public delegate void OnPressEvent(bool isPress);

	TouchState state = TouchState.None;
	TouchState mode2State = TouchState.None;

	UICamera.MouseOrTouch touch;
	
	public static event OnTouchEvent onClick;
	public static event OnTouchEvent onTwoFingerTouchStart;
	public static event OnTouchEvent onTwoFingerTouch;
	public static event OnTouchEvent onTwoFingerTouchEnd;
	public static event OnDragEvent onDrag;
	public static event OnDragEvent onSecondTouch;
	public static event OnDragEvent onMode2Start;
	public static event OnDragEvent onMode2End;
	public static event OnPressEvent onPress;

	public static bool enable=true;
	int twoFingerCount=2;

	/// <summary>
	/// Scales pixel drags so that the full camera width maps to 64 units; for example, a
	/// 640-pixel-wide camera turns a 10-pixel drag into 1.
	/// </summary>
	float screenToWorldScale{
		get{
			return 64f/UICamera.currentCamera.pixelWidth;
		}
	}
	// Use this for initialization
	void Start () {
		// Mode 2 uses two touches for its own second-touch events, so the multi-finger events need
		// three.
		if (GameControl.instance.gameMode == 2) {
			twoFingerCount=3;
		}
	}

	public static void DeleteEvent(){
		onDrag=null;
		onTwoFingerTouchEnd=null;
		onTwoFingerTouch=null;
		onTwoFingerTouchStart=null;
		onClick=null;
		onPress=null;
		onSecondTouch=null;
		onMode2End=null;
		onMode2Start=null;
	}

	/// <summary>
	/// The events are static and outlive this component, so every subscriber list is cleared when
	/// it is destroyed.
	/// </summary>
	void OnDestroy() {
		onDrag=null;
		onTwoFingerTouchEnd=null;
		onTwoFingerTouch=null;
		onTwoFingerTouchStart=null;
		onClick=null;
		onPress=null;
		onSecondTouch=null;
		onMode2End=null;
		onMode2Start=null;
	}

	void OnDrag(Vector2 delta){
		if (!enable)
			return;
		// Drags fire only with exactly one touch and while time is not paused.
		if(onDrag!=null && UICamera.touchCount == 1 && Time.timeScale!=0)
			onDrag(delta*screenToWorldScale);
	}
	void OnTwoFingerStart(){
		if(onTwoFingerTouchStart!=null)
			onTwoFingerTouchStart();
	}
	void OnTwoFingerTouch(){
		if(onTwoFingerTouch!=null)
			onTwoFingerTouch();
	}
	void OnTwoFingerEnd(){
		if(onTwoFingerTouchEnd!=null)
			onTwoFingerTouchEnd();
	}
	void OnPress(bool isPress){
		if (!enable) {
			return;
		}
		if (onPress != null) {
			onPress(isPress);
		}
	}

	void OnMode2Start(Vector2 pos){
		if (onMode2Start != null) {
			onMode2Start(pos);
		}
	}

	void OnMode2End(Vector2 pos){
		if (onMode2End != null) {
			onMode2End(pos);
		}
	}
	
	public void OnClick(){
		if (!enable)
			return;
		if(onClick!=null)
			onClick();
	}

	void Update(){
		if (!enable)
			return;
		// The state makes the start event fire once, the per-frame event fire on later frames, and
		// the end event fire once the count drops below the threshold.
		if (UICamera.touchCount>=twoFingerCount) {
			if (state == TouchState.None) {
				OnTwoFingerStart();
				state = TouchState.Touching;
			}else if(state == TouchState.Touching){
				OnTwoFingerTouch();
			}
		}else{
			if (state == TouchState.Touching) {
				OnTwoFingerEnd();
				state = TouchState.None;
			}
		}

		if (GameControl.instance.gameMode==2) {
			if (UICamera.touchCount==2) {
				if (mode2State==TouchState.None) {
					// Touch index 1 is reported as the second finger, and the end event passes
					// Vector2.zero instead of a position.
					OnMode2Start(UICamera.GetTouch(1).pos);
					mode2State = TouchState.Touching;
				}else if (mode2State==TouchState.Touching) {
					touch = UICamera.GetTouch(1);
					if (onSecondTouch!=null) {
						onSecondTouch(touch.pos);
					}
				}

			}else if (mode2State==TouchState.Touching){
				OnMode2End(Vector2.zero);
				mode2State = TouchState.None;
			}
		}
	}
}
