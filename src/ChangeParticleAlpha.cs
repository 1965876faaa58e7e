/*
 * While the player's StatusEffects reports invincible, every child particle system's start colour
 * gets alpha 0.5 each frame, otherwise 1; both references are set on spawn only in the Main level.
 */
using UnityEngine;

public class ChangeParticleAlpha : MonoBehaviour 
{
	ParticleSystem[] psGrounp;
	StatusEffects se;
	ParticleSystem ps;

	void OnSpawned(){
		if(Application.loadedLevelName == "Main"){
			se = GameControl.instance.player.GetComponentInChildren<StatusEffects>();
			psGrounp = GetComponentsInChildren<ParticleSystem>();
		}
	}

	void Update ()
	{
		// Outside Main se stays null, so nothing changes.
		if(se){
			for(int i = 0; i < psGrounp.Length; i++){
				ps = psGrounp[i];
				ps.startColor = se.invincible ? new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, 0.5f) : new Color(ps.startColor.r, ps.startColor.g, ps.startColor.b, 1);
			}
		}
	}
}
