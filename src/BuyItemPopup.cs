/*
 * Buys one of its booster's items when the coins cover that item's cost, and otherwise opens the
 * store.
 */
using UnityEngine;

public class BuyItemPopup : Popup {

	public Booster booster;

	public void Buy(){
		if (StoreManager.Instance.PlayerCoins >= StoreManager.Instance.ItemsCost [booster.Index]) {
			StoreManager.Instance.BuyItemComplete (booster.type);
			UIManager.GetInstance ().Back ();
		} else {
			UIManager.GetInstance ().ShowStore ();
		}
	}
}
