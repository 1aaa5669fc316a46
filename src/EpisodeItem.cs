/*
 * Component holding a sprite renderer, a position vector and fixed y-bound values for an episode
 * item's graphic.
 */
using UnityEngine;

public class EpisodeItem : MonoBehaviour {

	public SpriteRenderer render;
	public Vector3 pos;

	private float lowest = -4.547465f;
	private float highest = 1.1322713f;

	private float minrenderposy = -1.2f;
	private float midposy = 1.536867f;

	private float dist;
	private float newy;
	private float t;

	private float newx;

	public void UpdateGraphic()
	{
	}
}
