using UnityEngine;

/// <summary>
/// Polls the socket flags on the main thread and saves the last battle once the rank reply or
/// failure arrives.
/// </summary>
public class MessageHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(FJSocket.Instance.receiveScore){
			FJSocket.Instance.receiveScore = false;
			PlayerData.Instance.SaveBattle();
			// Both outcomes save the battle; on failure the rank placeholder is filled with
			// whatever myRank holds.
			FJSocket.Instance.StopAndClose();
		}
		if(FJSocket.Instance.receiveFail){
			FJSocket.Instance.receiveFail = false;
			PlayerData.Instance.SaveBattle();
			FJSocket.Instance.StopAndClose();
		}
	}
}
