/*
 * Shakes an object by playing a position tween between two mirrored x offsets, then puts the
 * object back at the local position cached in Start and disables the tween once duration times
 * times has been counted down.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour {
	public int times;
	public float duration;
	public TweenPosition tp;
	private float animateTime=0;
	private Vector3 cachedPos;
	private bool playing = false;
	// Use this for initialization
	void Start () {
		cachedPos = tp.transform.localPosition;
	}
	
	public void Shake () {
		tp.to = new Vector3(-0.5f,0,-100);
		tp.from = new Vector3(0.5f,0,-100);
		// The count is set to four here, whatever value the inspector held.
		times = 4;
		tp.duration = duration;
		tp.ResetToBeginning();
		tp.PlayForward();
		// For example, a duration of 0.1 with times 4 gives 0.4 seconds before Update calls Stop.
		animateTime = duration*times;
		playing = true;
	}

	public void Shake (float x,int times) {
		tp.to = new Vector3(x,0,-100);
		tp.from = new Vector3(-x,0,-100);
		this.times = times;
		tp.duration = duration;
		tp.ResetToBeginning();
		tp.PlayForward();
		animateTime = duration*times;
		playing = true;
	}

	void Update(){
		if (playing) {
			if (animateTime>0) {
				animateTime-=RealTime.deltaTime;
			}else{
				Stop();
				playing = false;
			}
		}
	}

	void Stop(){
		tp.transform.localPosition = cachedPos;
		tp.enabled = false;
	}
}
