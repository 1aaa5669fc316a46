/*
 * SetConfig shrinks the object to nothing; Show activates it and grows it to ShowScale over half a
 * second.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour, ITutorial {

	public Vector3 ShowScale = Vector3.one;

	public void SetConfig(){
		transform.localScale = Vector3.zero;
	}

	public void Show(){
		gameObject.SetActive (true);
		LeanTween.scale (gameObject, ShowScale, 0.5f).setEase (LeanTweenType.easeOutBack);
	}
}
