/*
 * Drives a gift popup. SetGiftType fills the labels and sprites for one numbered offer and stores
 * the type, and ClickOk later reads that stored type to grant rewards or start a paid order.
 * ClickOk must follow SetGiftType, because it acts on whatever type was set last. Types 1 to 5 do
 * nothing in either method. Currencies and items change through PlayerData's static fields and its
 * Instance.
 */
using UnityEngine;

public class GiftController : MonoBehaviour {

	public int giftCount = 0;
	
	public UISprite contentSprite;
	public UISprite content2Sprite;
	
	public GameObject cancelBn;
	
	public UISprite goldSprite;
	public UISprite gemSprite;
	public UISprite frmSprite;
	
	public UISprite planeSprite;
	
	public UILabel goldLabel;
	public UILabel gemLabel;
	public UILabel frmLabel;
	public UILabel planeLabel;
	
	
	private string[] contentString = {"舰长~联邦送来了一份包裹：","（可恶，居然要我做推销妹…）舰长，联邦最近推出了一个降价出售的大礼包哦~你快帮我买了它好吗？" };
	/// <summary>
	/// Written by SetGiftType and read by ClickOk. It is 0, the free package, if ClickOk runs
	/// before any type is set.
	/// </summary>
	private int giftType;
	public BillingResult billing;
	
	public UIGrid grid;
	
	public UISprite okBn;
	public UILabel priceLabel;
	public UISprite yuan;
	
	public void SetGiftType(int type)
	{
		Debug.Log("giftType="+type);
		giftType = type;
		// The paid-offer layout is restored first because the same popup is reused. Case 0 then
		// hides the cancel button, price and currency sprite, and every other type keeps them
		// visible.
		cancelBn.SetActive(true);
			okBn.spriteName = "giftbn";
			priceLabel.gameObject.SetActive(true);
			yuan.gameObject.SetActive(true);
		
		switch(giftType)
		{
		case 0:
			 cancelBn.SetActive(false);
			 yuan.gameObject.SetActive(false);
			okBn.spriteName = "giftbn2";
			priceLabel.gameObject.SetActive(false);
			
			contentSprite.gameObject.SetActive(true);
			content2Sprite.gameObject.SetActive(false);
			goldLabel.text =  "20000";
			gemLabel.text = "50";
			frmLabel.text =  "2个";
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		case 6:
			// Types 6 to 10 each show the plane at index type minus five in
			// GeniusDescription.planeNames, so type 8 shows index 3. The price shown matches the
			// gem amount that ClickOk checks.
			priceLabel.text = "600";
			planeSprite.spriteName = GeniusDescription.planeNames[1];
			planeLabel.text =  GeniusDescription.planeNames[1];
			goldLabel.text =  "200000";
			gemLabel.text = "330";
			frmLabel.text =  "2个";
			break;
		case 7:
			priceLabel.text = "600";
			Debug.Log("planeSprite="+planeSprite);
			planeSprite.spriteName = GeniusDescription.planeNames[2];
			planeLabel.text =  GeniusDescription.planeNames[2];
			goldLabel.text =  "200000";
			gemLabel.text = "330";
			frmLabel.text =  "2个";
			break;
		case 8:
			priceLabel.text = "1200";
			planeSprite.spriteName = GeniusDescription.planeNames[3];
			planeLabel.text =  GeniusDescription.planeNames[3];
			goldLabel.text =  "200000";
			gemLabel.text = "330";
			frmLabel.text =  "2个";
			break;
		case 9:
			priceLabel.text = "1200";
			planeSprite.spriteName = GeniusDescription.planeNames[4];
			planeLabel.text =  GeniusDescription.planeNames[4];
			goldLabel.text =  "200000";
			gemLabel.text = "330";
			frmLabel.text =  "2个";
			break;
		case 10:
			priceLabel.text = "1500";
			planeSprite.spriteName = GeniusDescription.planeNames[5];
			planeLabel.text =  GeniusDescription.planeNames[5];
			goldLabel.text =  "200000";
			gemLabel.text = "330";
			frmLabel.text =  "2个";
			break;
		case 11:
			// Types 11 to 14 leave the plane sprite and label unchanged, and their price is paid
			// through the billing order in ClickOk.
			priceLabel.text = "8";
			goldLabel.text =  "200000";
			gemLabel.text = "330";
			frmLabel.text =  "1个";
			break;
		case 12:
			priceLabel.text = "16";
			goldLabel.text =  "200000";
			gemLabel.text = "800";
			frmLabel.text =  "2个";
			break;
		case 13:
			priceLabel.text = "12";
			goldLabel.text =  "410000";
			gemLabel.text = "330";
			frmLabel.text =  "2个";
			break;
		case 14:
			priceLabel.text = "25";
			goldLabel.text =  "500000";
			gemLabel.text = "900";
			frmLabel.text =  "4个";
			break;
		}
		// The grid is laid out again after the reward items change.
		grid.Reposition();
	}
	public void ClickOk(){
		
		switch(giftType)
		{
		case 0:
			// The free package grants money, gems and two FRM items together, sets guideFinish to
			// 0, and swaps the content sprites.
			PlayerData.money += 20000;
			PlayerData.gem  += 50;
			PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 2);
			PlayerData.guideFinish = 0;
			contentSprite.gameObject.SetActive(false);
			content2Sprite.gameObject.SetActive(true);
			break;
		case 1:
			break;
		case 2:
			break;
		case 3:
			break;
		case 4:
			break;
		case 5:
			break;
		case 6:
			// Gems are spent only when the balance covers the price. With 700 gems, type 6 leaves
			// 100 and then adds 330, giving 430. With 500 gems nothing changes.
			if(PlayerData.gem >= 600)
			{
				PlayerData.gem -= 600;
				PlayerData.Instance.SetPlane(1);
				PlayerData.money += 200000;
				PlayerData.gem  += 330;
				PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 2);
			}
			break;
		case 7:
			if(PlayerData.gem >= 600)
			{
				PlayerData.gem -= 600;
				PlayerData.Instance.SetPlane(2);
				PlayerData.money += 200000;
				PlayerData.gem  += 330;
				PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 2);
			}
			break;
		case 8:
			if(PlayerData.gem >= 1200)
			{
				PlayerData.gem -= 1200;
				PlayerData.Instance.SetPlane(3);
				PlayerData.money += 200000;
				PlayerData.gem  += 330;
				PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 2);
			}
			break;
		case 9:
			if(PlayerData.gem >= 1200)
			{
				PlayerData.gem -= 1200;
				PlayerData.Instance.SetPlane(4);
				PlayerData.money += 200000;
				PlayerData.gem  += 330;
				PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 2);
			}
			break;
		case 10:
			if(PlayerData.gem >= 1500)
			{
				PlayerData.gem -= 1500;
				PlayerData.Instance.SetPlane(5);
				PlayerData.money += 200000;
				PlayerData.gem  += 330;
				PlayerData.Instance.SetFRMCount(PlayerData.Instance.GetFRMCount() + 2);
			}
			break;
		case 11:
			// Paid types only set the pay code and send the order; no rewards are added here.
			billing.payCode = "YOUR_PAY_CODE_11";
			billing.SendReOrder();
			break;
		case 12:
			billing.payCode = "YOUR_PAY_CODE_12";
			billing.SendReOrder();
			break;
		case 13:
			billing.payCode = "YOUR_PAY_CODE_13";
			billing.SendReOrder();
			break;
		case 14:
			billing.payCode = "YOUR_PAY_CODE_14";
			billing.SendReOrder();
			break;
		}
		// The popup hides after every branch, including a failed gem check.
		gameObject.SetActive(false);
	}
}
