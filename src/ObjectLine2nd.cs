/*
 * Draws one segment of a path through tiles; color is always NULLOBJECT. When level is 0 or less,
 * the shape comes from the neighbouring tiles. If Previous and Next differ on both axes the
 * segment is a corner (SetConer), otherwise it is straight (SetInline). Positive levels choose a
 * fixed straight sprite and rotation instead.
 */
using System;
using UnityEngine;

public class ObjectLine2nd : SecondProperty
{
	public Tile Parent;

	/// <summary>
	/// Next may be null, in which case only Previous decides the shape.
	/// </summary>
	public Tile Previous;

	public Tile Next;

	public override void setInfo()
	{
        this.color = PropertyColor.NULLOBJECT;
        // If both Next and Previous are null, no sprite is chosen.
        if (this.level <= 0)
        {
            if (this.Next != null)
            {
                // The path turns here when Previous and Next share neither x nor y, as with (3,4)
                // and (4,3).
                if (this.Previous.x != this.Next.x && this.Previous.y != this.Next.y)
                {
                    this.SetConer();
                    return;
                }
                else
                {
                    this.SetInline();
                    return;
                }
            }
            else if (this.Previous != null)
            {
                this.SetInline();
                return;
            }
        }
        else
        {
            // Levels 2, 4, 6 and 8 use sprite 88, with rotations of 90 degrees, unchanged,
            // unchanged and -90 degrees. Odd levels and levels above 8 return without a sprite.
            switch (this.level)
            {
                case 1:
                    {
                        return;
                    }
                case 2:
                    {
                        base.SetSprite(88);
                        base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                        break;
                    }
                case 3:
                    {
                        return;
                    }
                case 4:
                    {
                        base.SetSprite(88);
                        break;
                    }
                case 5:
                    {
                        return;
                    }
                case 6:
                    {
                        base.SetSprite(88);
                        break;
                    }
                case 7:
                    {
                        return;
                    }
                case 8:
                    {
                        base.SetSprite(88);
                        base.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }
    }

	private void SetInline()
	{
        // A different x means a horizontal run, mirrored in x when Previous.x is at least
        // parent.x. The same x means a vertical run, turned 90 degrees when Previous has the
        // smaller y and -90 degrees otherwise.
        if (this.Previous.x != this.Parent.x)
        {
            base.SetSprite(88);
            if (this.Previous.x >= this.parent.x)
            {
                base.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else
            {
                base.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
        else
        {
            base.SetSprite(88);
            if (this.Previous.y < this.parent.y)
            {
                base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            }
            else
            {
                base.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
            }
        }
    }

	private void SetConer()
	{
        // Doubling the parent coordinate compares it with the midpoint of Previous and Next
        // without dividing. Take parent (3,3), Previous (3,4) and Next (4,3): 6 < 7 selects this
        // branch, 6 > 7 fails, and Previous.x 3 is not above 3, so the result is scale (-1,-1)
        // with rotation 0.
        if (this.parent.x * 2 < this.Previous.x + this.Next.x)
        {
            if (this.parent.y * 2 > this.Previous.y + this.Next.y)
            {
                base.SetSprite(96);
                // Within each quadrant, which neighbour is Previous decides the mirror and
                // rotation.
                if (this.Previous.x > this.parent.x)
                {
                    base.transform.localScale = new Vector3(1f, 1f, 1f);
                    base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else
                {
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    base.transform.localEulerAngles = Vector3.zero;
                }
            }
            else
            {
                base.SetSprite(96);
                if (this.Previous.x > this.parent.x)
                {
                    base.transform.localScale = new Vector3(-1f, 1f, 1f);
                    base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                else
                {
                    base.transform.localScale = new Vector3(-1f, -1f, 1f);
                    base.transform.localEulerAngles = Vector3.zero;
                }
            }
        }
        else if (this.parent.y * 2 > this.Previous.y + this.Next.y)
        {
            base.SetSprite(96);
            if (this.Previous.x < this.parent.x)
            {
                base.transform.localScale = new Vector3(-1f, 1f, 1f);
                base.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
            }
            else
            {
                base.transform.localScale = new Vector3(1f, 1f, 1f);
                base.transform.localEulerAngles = Vector3.zero;
            }
        }
        else
        {
            base.SetSprite(96);
            if (this.Previous.x < this.parent.x)
            {
                base.transform.localScale = new Vector3(-1f, -1f, 1f);
                base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            }
            else
            {
                base.transform.localScale = new Vector3(1f, -1f, 1f);
                base.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

	public override void GC()
	{
        UnityEngine.Object.Destroy(this.gameobject);
    }
}
