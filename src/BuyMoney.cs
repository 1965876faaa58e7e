/*
 * A shop button that, when clicked, copies its currency flag, index, goods text and price text
 * into ReadyController before asking it to show the purchase confirmation.
 */
using UnityEngine;

public class BuyMoney : MonoBehaviour {
	public bool rmb;
	public int index;
	public UILabel price;
	public UILabel goods;


	void OnClick()
	{
		Debug.Log("rmb:"+rmb+","+index);
		ReadyController.Instance.rmb = rmb;
		ReadyController.Instance.index = index;
		ReadyController.Instance.buyGoods = goods.text;
		ReadyController.Instance.buyPrice = price.text;
		
		ReadyController.Instance.ShowBuyConfirm();
	}


}
