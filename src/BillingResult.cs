/*
 * Passes in-game purchases to the Android side: SendOrder and SendReOrder hand payCode to a method
 * on the current Unity activity. Each Result method receives a result string and grants its goods
 * through PlayerData only when that string equals "success". Plane purchases unlock and equip a
 * plane and then notify ReadyController, currency packs add money, gems or FRM count, and the last
 * pack adds FRM and notifies GameControl.
 */
using UnityEngine;

public class BillingResult : MonoBehaviour {
	public string payCode;

	/// <summary>
	/// Current Android activity, fetched once from UnityPlayer.currentActivity on the first order
	/// and then reused by both send methods.
	/// </summary>
	AndroidJavaObject jo;

	public void SendOrder()
	{
		Debug.Log("android platform");
		if (jo == null) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		}
		jo.Call ("orderOnce", payCode);
	}

	public void SendReOrder()
	{
		Debug.Log("android platform");
		if (jo == null) {
			AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		}
		jo.Call ("ReOrder", payCode);
	}
	
	/// <summary>
	/// The string is compared with Equals on the instance, so a null result throws and any other
	/// text grants nothing. Plane 1 is marked both purchasable and owned before the ready screen is
	/// told.
	/// </summary>
	public void Result30000878001701(string str){
		if (str.Equals("success")) {
			PlayerData.Instance.SetCanBuyPlane(1);
			PlayerData.Instance.SetPlane(1);
			ReadyController.Instance.BuyPlaneSucc();
		}else{
			
		}
	}
	
	public void Result30000878001702(string str){
		if (str.Equals("success")) {
			PlayerData.Instance.SetCanBuyPlane(3);
			PlayerData.Instance.SetPlane(3);
			ReadyController.Instance.BuyPlaneSucc();
		}else{
			
		}
	}
	
	public void Result30000878001703(string str){
		if (str.Equals("success")) {
			PlayerData.Instance.SetCanBuyPlane(5);
			PlayerData.Instance.SetPlane(5);
			ReadyController.Instance.BuyPlaneSucc();
		}else{
			
		}
	}
	
	public void Result30000878001704(string str){
		if (str.Equals("success")) {
			// These packs change the static money and gem totals without refreshing the ready
			// screen, unlike the gem-only packs below, which call UpdateMoney.
			PlayerData.money+=200000;
			PlayerData.gem+=330;
			PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+1);
			
		}else{
			
		}
	}
	
	public void Result30000878001705(string str){
		if (str.Equals("success")) {
			PlayerData.money+=200000;
			PlayerData.gem+=800;
			PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
		}else{
			
		}
	}
	
	public void Result30000878001706(string str){
		if (str.Equals("success")) {
			PlayerData.money+=410000;
			PlayerData.gem+=330;
			PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+2);
		}else{
			
		}
	}
	
	public void Result30000878001707(string str){
		if (str.Equals("success")) {
			PlayerData.money+=500000;
			PlayerData.gem+=900;
			PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+4);
		}else{
			
		}
	}
	
	public void Result30000878001708(string str){
		if (str.Equals("success")) {
			PlayerData.gem+=50;
			ReadyController.Instance.UpdateMoney();
		}else{
			
		}
	}
	
	public void Result30000878001709(string str){
		if (str.Equals("success")) {
			PlayerData.gem+=330;
			ReadyController.Instance.UpdateMoney();
		}else{
			
		}
	}
	
	public void Result30000878001710(string str){
		if (str.Equals("success")) {
			PlayerData.gem+=860;
			ReadyController.Instance.UpdateMoney();
		}else{
			
		}
	}
	
	public void Result30000878001711(string str){
		if (str.Equals("success")) {
			PlayerData.gem+=1800;
			ReadyController.Instance.UpdateMoney();
		}else{
			
		}
	}

	public void Result30000878001712(string str){
		if (str.Equals("success")) {
			PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount()+4);
			GameControl.instance.BuyFRMSuccess();
		}else{
			
		}
	}
}
