/*
 * Picks the sprite for one SpriteRenderer from the bg array by level range. Ranges are tested in
 * ascending order, so level 50 gets bg[1].
 */
using UnityEngine;

public class Background:MonoBehaviour {
	public SpriteRenderer render;
	public Sprite[] bg;
	
	public void SetBackground(int level)
	{
		if(level<46)
		{
			render.sprite = bg[0];
		}
		else if(level<60)
		{
			render.sprite = bg[1];
		}
		else if(level<85)
		{
			render.sprite = bg[2];
		}
		else if(level<102)
		{
			render.sprite = bg[4];
		}
		else if(level<124)
		{
			render.sprite = bg[5];
		}
		else if(level<154)
		{
			render.sprite = bg[3];
		}
		else if(level<183)
		{
			render.sprite = bg[4];
		}
		else
		{
			render.sprite = bg[0];
		}
	}
}
