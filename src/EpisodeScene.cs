/*
 * The level map scene refreshes itself each time it is activated. Every level button gets its
 * stars, and a lock state read from DataManager; the saved scroll position is restored; the
 * pointer moves onto the level stored by SetLastLevel. Dragging scrolls the map sideways within
 * mapMinX to mapMaxX, and SaveCurrentValue stores that scroll in PlayerPrefs.
 */
using UnityEngine;

public class EpisodeScene : Scene {

	const string KEY_MAPX = "map-x";
	const string KEY_LASTLEVEL = "lastlevel";

	public EpisodeController episodecontroller;
	public LevelButton[] levelbuttons;
	public Transform map;
	public float mapMinX;
	public float mapMaxX;
	public int ButtonSprite;
	public int LockedSprite;

	// GameManager.GoSelectEpisode only activates the map, so it refreshes itself here.
	void OnEnable(){
		for (int i = 0; i < levelbuttons.Length; i++) {
			LevelButton button = levelbuttons [i];
			bool unlock = DataManager.GetInstance ().GetLevel (i + 1).isUnlock;
			// Buttons are numbered from 1 in array order, so levelbuttons[0] is level 1.
			button.Level = i + 1;
			button.SetStar ();
			button.starParent.SetActive (unlock);
			button.render.SetSprite (unlock ? ButtonSprite : LockedSprite);
		}
		MoveMap (PlayerPrefs.GetFloat (KEY_MAPX, map.localPosition.x));
		// The stored level is 1-based: the default, 1, puts the pointer on levelbuttons[0].
		episodecontroller.MapPointerPosition (levelbuttons [PlayerPrefs.GetInt (KEY_LASTLEVEL, 1) - 1].transform.position);
	}

	void MoveMap(float x){
		// Clamping here bounds both a restored and a dragged position: with limits -10 and 0, a
		// drag to 3 stops at 0.
		map.localPosition = new Vector3 (Mathf.Clamp (x, mapMinX, mapMaxX), map.localPosition.y, map.localPosition.z);
	}

	public void SaveCurrentValue(){
		PlayerPrefs.SetFloat (KEY_MAPX, map.localPosition.x);
	}

	public static void SetLastLevel(int level){
		PlayerPrefs.SetInt (KEY_LASTLEVEL, level);
	}

	public override void OnMouse(Vector3 mouseposition,Vector2 delta){
		MoveMap (map.localPosition.x + delta.x);
	}

	public override void BackPress(){
		if (!UIManager.GetInstance ().Back ()) {
			GameManager.instance.SetScene (SceneName.HOME);
		}
	}
}
