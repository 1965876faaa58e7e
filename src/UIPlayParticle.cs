/*
 * Plays a particle system either looping or for a duration counted in real time, and steps it by
 * hand while Time.timeScale is zero so it keeps animating during a pause.
 */
using UnityEngine;

public class UIPlayParticle : MonoBehaviour {
	public ParticleSystem ps;
	float remainTime=0f;
	bool loop = false;

	public void Play(float duration){
		Play ();
		loop = false;
		remainTime = duration;
	}
	public void Play(){
		loop = true;
		ps.Play();
	}
	
	// Update is called once per frame
	void Update () {
		if (remainTime > 0) {
			remainTime-=RealTime.deltaTime;
		}else if (!loop) {
			Stop();
			remainTime = 0;
		}

		if (Time.timeScale==0) {
			ps.Simulate(RealTime.deltaTime,true,false);
		}
	}

	public void Stop(){
		ps.Stop();
	}
}
