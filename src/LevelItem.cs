/*
 * Component holding a tk2d sprite and a distance value for a level item.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour {

	public tk2dSprite Render;
	
	public float distan;
	private float ratio;

	public void UpdateGraphics(float rootx)
	{
	}
}
