/*
 * Starts gameplay at this popup's level: click sound, store the level, switch scene.
 */
using UnityEngine;

public class MapDetailPopup : Popup {

	public int level;

	public void Play(){
		AudioController.PlaySFX ("sound_button_clicked");
		GameplayController.Instance.Level = level;
		GameManager.instance.SetScene (SceneName.GAMEPLAY);
	}
}
