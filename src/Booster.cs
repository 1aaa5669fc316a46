/*
 * A booster button: its label shows how many of its type the player holds, and a click selects
 * that booster for play, or opens the buy popup when none are left.
 */
using UnityEngine;

public class Booster : MonoBehaviour, IBooster {

	public BoosterType type;
	public TextMesh count;

	// BoosterType's order is StoreManager.PlayerItems' order.
	public int Index { get { return (int)type; } }

	public void UpdateInfo(){
		count.text = StoreManager.Instance.PlayerItems [Index].ToString ();
	}

	public void OnClick(){
		AudioController.PlaySFX ("sound_button_clicked");
		if (StoreManager.Instance.PlayerItems [Index] > 0) {
			GameplayController.Instance.SelectBooster (type);
		} else {
			UIManager.GetInstance ().ShowBuyItemPopup (type, this);
		}
	}
}
