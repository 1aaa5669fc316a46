/*
 * Base scene: StartScene activates it, back presses go to the UI manager, the mouse handlers do
 * nothing until overridden, and Play opens episode selection.
 */
using UnityEngine;

public class Scene : MonoBehaviour, IInput {

	public Vector3 ScenePosition;

	public virtual void StartScene(){ gameObject.SetActive (true); }

	public virtual void BackPress(){ UIManager.GetInstance ().Back (); }

	public virtual void OnMouse(Vector3 mouseposition,Vector2 delta){ }

	public virtual void OnMouseDown(Vector3 mouseposition){ }

	public virtual void OnMouseUp(Vector3 mouseposition,MouseState mousestate){ }

	public void Play(){ GameManager.instance.SetScene (SceneName.SELECTEPISODE); }
}
