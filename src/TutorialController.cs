/*
 * Shows the tutorial whose index in Tutorials matches the position of the given level in levelid,
 * after hiding all tutorials first. The two lists are parallel, and the first matching level id
 * wins.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

	public List<int> levelid;
	public List<GameObject> Tutorials;

	public bool ShowTutorial(int level){
		GameObject _tutorial = GetTutorialByLevel (level);
		// Returns false when no tutorial is listed for the level, though all tutorials have been
		// hidden either way.
		if (_tutorial != null) {
			ITutorial tutorial = _tutorial.GetComponent<ITutorial>();
			tutorial.SetConfig ();
			tutorial.Show ();
			return true;
		} else {
			return false;
		}
	}

	private GameObject GetTutorialByLevel(int level){
		DisableAllTutorial ();
		for (int i=0;i<levelid.Count;i++){
			if (level == levelid [i]) {
				return Tutorials [i];
			}
		}
		return null;
	}
		

	private void DisableAllTutorial(){
		for (int i=0; i<Tutorials.Count; i++) {
			Tutorials [i].SetActive(false);
		}
	}
}
