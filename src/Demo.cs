using System.Collections.Generic;
using UnityEngine;

public class Demo : MonoBehaviour
{
	// This script switches effects and destroys 
	// looped effects when their parent is not destroyed.
	
	public GameObject[] effects;
	int selected;
	private GameObject instance;
	private bool loopedEffect;

	void Start ()
	{
		OnSwitch ();
	}

	void OnGUI ()
	{
		List<string> list = new List<string> ();
		foreach (GameObject t in effects) {
			list.Add (t.name);
		} //convert gameobject array into string list

		var lastSelected = selected;
		selected = GUILayout.Toolbar (selected, list.ToArray ()); //draw toolbar with effect names
	
		// Spawn only on an actual selection change, because OnGUI runs several times per frame.
		if (selected != lastSelected) {
			OnSwitch ();
		}
	}

	void OnSwitch ()
	{
		//destroy looped effect
		if (loopedEffect && instance!=null) {
			Destroy (instance);
		}
	
		instance = (GameObject)Instantiate (effects [selected], transform.position, Quaternion.identity);
	
		//if effect is not looped, Autodestruction will be launched
		if (instance.GetComponent<ParticleAutoDestruction>() != null) {
			loopedEffect = false;
		} else {
			loopedEffect = true;
		}
	}
}
