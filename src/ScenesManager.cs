/*
 * Switches the backdrop among three scene themes by index. It sets the background and mask
 * sprites, hides all of mbg's objects and repositions some of them before mbg.Reset. The public
 * overload hides mbg behind fx for the given delay, and ShowScenes then swaps them back.
 */
using UnityEngine;

public class ScenesManager : MonoBehaviour {
	public tk2dBaseSprite[] sprites;
	public MoveBackGround mbg;
	public GameObject fx;
	private string[] bgNames = {
		"greenPlanet-2",
		"spaceFort-1",
		"icePlanet-1",
	};
	 private string[] maskNames = {
		"greenPlanet-1",
		"spaceFort-2",
		"icePlanet-2",
	};
	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the upper bound, so this picks index 0, 1 or 2, matching
		// the three name arrays.
		SetScenes(Random.Range(0,3));
	}

	public void SetScenes(int index,float delay){
		mbg.gameObject.SetActive(false);
		fx.gameObject.SetActive(true);
		SetScenes(index);
		Invoke("ShowScenes",delay);
	}

	private void ShowScenes(){
		mbg.gameObject.SetActive(true);
		fx.gameObject.SetActive(false);
		
	}

	void SetScenes(int index){
		Debug.Log("nowScenes "+index);
		sprites[0].SetSprite(bgNames[index]);
		sprites[1].SetSprite(maskNames[index]);
		mbg.objCount = index;
		for (int i = 0; i < mbg.objs.Length; i++) {
			mbg.objs[i].SetActive(false);
		}
		switch(index){
		case 0:
			break;
		case 1:
			sprites[2].SetSprite("spaceFort-4");
			sprites[4].SetSprite("spaceFort-4");
			// Each pair of objects sits 113.6 units apart vertically: 155.8 − 42.2 here and 180 −
			// 66.4 for the ice scene.
			mbg.objs[2].transform.localPosition = new Vector3(0,42.2f,0);
			mbg.objs[0].transform.localPosition = new Vector3(0,155.8f,0);
			break;
		case 2:
			sprites[2].SetSprite("icePlanet-4");
			sprites[4].SetSprite("icePlanet-4");
			mbg.objs[2].transform.localPosition = new Vector3(-20f,66.4f,0);
			mbg.objs[0].transform.localPosition = new Vector3(-20f,180,0);
			sprites[3].SetSprite("icePlanet-3");
			sprites[5].SetSprite("icePlanet-3");
			mbg.objs[3].transform.localPosition = new Vector3(10.8f,49,0);
			mbg.objs[1].transform.localPosition = new Vector3(10.8f,49+113.6f,0);
			break;
		}
		mbg.Reset();
	}
}
