/*
 * The input a scene handles: back, pointer down, drag with delta, and release.
 */
using UnityEngine;

public interface IInput
{
	void BackPress();
	void OnMouse(Vector3 mouseposition, Vector2 delta);
	void OnMouseDown(Vector3 mouseposition);
	void OnMouseUp(Vector3 mouseposition, MouseState mousestate);
}
