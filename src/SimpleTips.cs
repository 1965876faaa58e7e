/*
 * Sets a tip's sprite names from an array: the first two are always set, and a third entry is
 * shown either as one sprite or, when it holds a comma, as two sprites with a separator between
 * them.
 */
using UnityEngine;

public class SimpleTips : MonoBehaviour {
	public UILabel label;
	public UISprite[] sprites;
	public GameObject[] buttons;
	bool shifted;

	public void ActiveButtons(bool active){
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i].SetActive(active);
		}
	}

	public void SetSprites(string[] args){
		sprites[0].spriteName = args[0];
		sprites[0].MakePixelPerfect();
		sprites[1].spriteName = args[1];
		if(args.Length>2){
			Debug.Log("args2 = "+args[2]);
			if(args[2].Contains(",")){
				Debug.Log("contains");
				string[] str = args[2].Split(',');
				sprites[2].spriteName = str[0];
				sprites[3].spriteName = "dunhao";
				sprites[4].spriteName = str[1];
			}else{
				sprites[2].spriteName = args[2];
				// The flag makes sure repeat calls move sprite 2 only once, by 40 units to the
				// right.
				if(!shifted){
					sprites[2].transform.localPosition += new Vector3(40,0);
					shifted = true;
				}
				sprites[3].spriteName = string.Empty;
				sprites[4].spriteName = string.Empty;
			}
		}
	}
}
