/*
 * Lets the player pick one of three challenge modes, which opens a difficulty dialog. Picking a
 * difficulty stores it and moves from the challenge panel to the ready panel. GameMode and
 * difficulty are both written to PlayerData, mode first.
 */
using UnityEngine;

public class ChallengeController : MonoBehaviour {

	public GameObject panel_menu;
	public GameObject panel_ready;
	public GameObject panel_challenge;
	public GameObject dialog_difficulty;

	public void Back(){
		panel_challenge.SetActive(false);
		panel_menu.SetActive(true);
	}

	public void Challegne1(){
		PlayerData.Instance.GameMode=1;
		dialog_difficulty.SetActive(true);
	}
	
	public void Challegne2(){
		PlayerData.Instance.GameMode=2;
		dialog_difficulty.SetActive(true);
	}
	
	public void Challegne3(){
		PlayerData.Instance.GameMode=3;
		dialog_difficulty.SetActive(true);
	}
	
	/// <summary>
	/// The three buttons map to difficulty 0, 1 and 2 in that order.
	/// </summary>
	public void difficulty1(){
		PlayerData.Instance.difficulty = 0;
		ToReady();
	}
	
	public void difficulty2(){
		PlayerData.Instance.difficulty = 1;
		ToReady();
	}
	
	public void difficulty3(){
		PlayerData.Instance.difficulty = 2;
		ToReady();
	}
	
	void ToReady(){
		// As MenuController.GoReady: no items or pending spend from an earlier visit.
		PlayerData.Instance.useDaoju.Clear();
		PlayerData.spendGem = 0;
		PlayerData.spendMoney = 0;
		dialog_difficulty.SetActive(false);
		panel_challenge.SetActive(false);
		panel_ready.SetActive(true);
	}


}
