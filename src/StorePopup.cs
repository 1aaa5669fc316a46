/*
 * Popup data only: a gold bar and show and hide positions for two screens.
 */
using UnityEngine;

public class StorePopup : Popup {

	public GameObject goldBar;

	public Vector3 GameplayShowPosition;
	public Vector3 GameplayHidePosition;

	public Vector3 SelectMapShowtPosition;
	public Vector3 SelectMapHidePosition;
}
