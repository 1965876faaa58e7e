/*
 * After Play, raises every listed sprite's fillAmount from 0 to 1 over duration seconds, then
 * fires onFillFinish once and stops. Reset only zeroes the sprites and does not stop a fill
 * already running.
 */
using UnityEngine;

public class PlayFillSprite : MonoBehaviour {
	public UISprite[] sprites;
	public float duration;
	bool start;
	float countTime;
	
	public delegate void OnFillEvent();
	public event OnFillEvent onFillFinish;
	
	public void Play(){
		countTime = 0;
		start = true;
	}
	
	public void Reset(){
		foreach(UISprite sprite in sprites){
			sprite.fillAmount = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(start){
			countTime += Time.deltaTime;
			foreach(UISprite sprite in sprites){
				sprite.fillAmount = Mathf.Clamp01(countTime/duration);
			}
			if(countTime>=duration){
				start = false;
				if(onFillFinish != null){
					onFillFinish();
				}
			}
		}
	}
}
