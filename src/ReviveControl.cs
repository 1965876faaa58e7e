using UnityEngine;

/// <summary>
/// The revive panel shown after the player's plane is lost: the game pauses, a revive costs
/// revivePrice gems (free in the tutorial battle, guide step 1), and giving up opens the result.
/// </summary>
public class ReviveControl : MonoBehaviour {

	public UILabel priceLabel;
	public UILabel gemLabel;
	public UILabel tipLabel;

	private int revivePrice = 20;

	/// <summary>
	/// Shows the panel after delay seconds of game time, so the plane's explosion plays first.
	/// </summary>
	public void OnShow(float delay){
		Invoke("Show", delay);
	}

	void Show(){
		GameControl.instance.tm.Pause(true);
		gameObject.SetActive(true);
		tipLabel.text = string.Empty;
		gemLabel.text = PlayerData.gem.ToString();
		if(PlayerData.guideNo == 1){
			priceLabel.text = "免费";
			// Dialog 3 points at the free revive (GameControl's tip on the revive button).
			PlayerData.Instance.dialogNo = 3;
			GameControl.instance.dialogController.Play();
		}else{
			priceLabel.text = revivePrice.ToString();
		}
	}

	public void Revive(){
		bool guide = PlayerData.guideNo == 1;
		if(guide){
			GameControl.instance.tipsController.Hide();
		}else{
			// No revive without the gems for it.
			if(PlayerData.gem < revivePrice){
				tipLabel.text = "舰长，您的宝石不足啦~";
				return;
			}
			PlayerData.gem -= revivePrice;
		}
		gameObject.SetActive(false);
		GameControl.instance.Revive();
		if(guide){
			// Stays paused: dialog 4 ends on the FRM bomb tip, and firing the bomb resumes.
			PlayerData.Instance.dialogNo = 4;
			GameControl.instance.dialogController.Play();
		}else{
			GameControl.instance.tm.Pause(false);
		}
	}

	public void GiveUp(){
		// The tutorial battle goes on only through the free revive.
		if(PlayerData.guideNo == 1){
			return;
		}
		gameObject.SetActive(false);
		GameControl.instance.resultControl.OnShow();
	}
}
