/*
 * Shows popups one at a time as a stack over a shared dark backdrop. Opening a popup hides the
 * current top, waits half a second, then pushes and shows the new one. Back pops the top, hides
 * it, and half a second later reshows the popup beneath or hides the backdrop. isDone blocks show
 * and back calls while a transition runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupController : MonoBehaviour
{
	public List<Popup> popupstack;
	public Popup winpopup;
	public Popup RatePopup;
	public Popup LosePopup;
	public Popup MapDetailPopup;
	public Popup PausePopup;
	public Popup StorePopup;
	public Popup BuyItemPopup;
	public GameObject black;
	/// <summary>
	/// False while a hide or show transition runs; delayed callbacks set it back to true after 0.5
	/// seconds.
	/// </summary>
	public bool isDone = true;

	public void ShowWinPopup ()
	{
		ShowPopup (winpopup);
	}

	public void ShowRatePopup()
	{
		ShowPopup (RatePopup);
	}

	public void ShowLosePopup ()
	{
		ShowPopup (LosePopup);
	}

	public void ShowMapDetailPopup(int level){
		((MapDetailPopup)MapDetailPopup).level = level;
		MapDetailPopup.gameObject.SetActive (true);
		ShowPopup (MapDetailPopup);
	}

	public void ShowPausePopup(){
		PausePopup.gameObject.SetActive (true);
		ShowPopup (PausePopup);
	}

	public void ShowStore(){
		var temp = (StorePopup)StorePopup;
		temp.gameObject.SetActive (true);

		// Only these two scenes set the positions; in any other scene the store keeps whatever
		// positions were set last.
		switch (GameManager.instance.scenename) {
		case SceneName.GAMEPLAY:
			temp.goldBar.SetActive (true);
			temp.ShowPosition = temp.GameplayShowPosition;
			temp.HidePosition = temp.GameplayHidePosition;
			break;
		
		case SceneName.SELECTEPISODE:
			temp.goldBar.SetActive (false);
			temp.ShowPosition = temp.SelectMapShowtPosition;
			temp.HidePosition = temp.SelectMapHidePosition;
			break;
		}
		
		ShowPopup (StorePopup);
	}

	public void ShowBuyItemPopup(BoosterType _type, Booster b){
		((BuyItemPopup)BuyItemPopup).booster = b;
		BuyItemPopup.gameObject.SetActive (true);
		ShowPopup (BuyItemPopup);
	}
	public bool Back ()
	{
		// Returns true while busy, so the back press still counts as handled and is not passed on.
		if (!isDone)
			return true;
		if (popupstack.Count > 0) {
			Popup popup = popupstack [popupstack.Count - 1];
			popupstack.RemoveAt (popupstack.Count - 1);
			// The delay gives the popped popup's Hide half a second before the popup beneath is
			// shown again.
			LeanTween.delayedCall (0.5f, () => {
				isDone = true;
				if (popupstack.Count>0)
				{
						popupstack[popupstack.Count-1].gameObject.SetActive(true);
						popupstack[popupstack.Count-1].Show();
				}
				else
				{
					black.gameObject.SetActive(false);
				}
			});
			isDone = false;
			popup.Hide ();
			
			return true;
		} 
		else
			return false;
	}

	void ShowPopup (Popup _popup)
	{
		if (!isDone)
			return;
		// Puts the backdrop 0.1 behind the popup's show position on the z axis.
		black.transform.localPosition = _popup.ShowPosition + new Vector3 (0, 0, 0.1f);
		black.gameObject.SetActive (true);

		float delay = 0;
		// Re-showing the popup already on top skips the hide, so delay stays 0 and AddPopupAndShow
		// then ignores it.
		if (popupstack.Count > 0 && popupstack [popupstack.Count - 1] != _popup) {
			isDone = false;
			popupstack [popupstack.Count - 1].Hide ();
			delay = 0.5f;
		}
		LeanTween.delayedCall (delay, () => {
			AddPopupAndShow(_popup);
		});
	}

	void AddPopupAndShow(Popup _popup){
		// Blocks pushing the same popup twice in a row.
		if (popupstack.Count == 0 || (popupstack.Count > 0 && _popup != popupstack [popupstack.Count - 1])) {
			isDone = false;
			LeanTween.delayedCall (0.5f, () => {
				isDone = true;
			});
			popupstack.Add (_popup);
			_popup.gameObject.SetActive (true);
			_popup.Show ();
		}
	}

	public void Reset ()
	{
		black.SetActive (false);
		popupstack.Clear ();
		winpopup.gameObject.SetActive (false);
		LosePopup.gameObject.SetActive (false);
		MapDetailPopup.gameObject.SetActive (false);
		PausePopup.gameObject.SetActive (false);
		StorePopup.gameObject.SetActive (false);
		BuyItemPopup.gameObject.SetActive (false);
		RatePopup.gameObject.SetActive (false);
	}
}
