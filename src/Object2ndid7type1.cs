/*
 * A goal item that spans a rectangle of tiles given by rect. setInfo picks a sprite and scale from
 * the area. setposition then centres the item over the rectangle, turns it if the shape is wide,
 * and links it to every OBJ2NDBA cover in the area as their hidden item, raising level by one per
 * cover. Each cover that clears executes this item, which lowers level. When level reaches 1, the
 * goal is checked, 50 points are added, a flying copy is sent to the goal and the item is
 * destroyed.
 */
using System;
using UnityEngine;

public class Object2ndid7type1 : SecondProperty
{
	/// <summary>
	/// x and y give the first column and row. The area spans width columns toward larger x and
	/// height rows toward smaller y.
	/// </summary>
	public Rect rect;

	public override bool OnExecute(Tile _tile)
	{
        // Level drops before the test. With 3 covers and a starting level of 1, the item reaches
        // level 1 when the third cover clears.
        this.level = this.level - 1;
        if (this.level != 1)
        {
            return false;
        }
        else
        {
            int targetIndex = GameplayController.GoalCheck(base.color, PrimaryPropertyEffect.NONE);
            GameplayController.SetScore(50);
            // The flying copy takes this item's scale, rotation and renderer so it looks the same
            // as it leaves.
            FlyingTargetObject effect = EffectController.Instance.GetFlyingTargetObject();
            effect.transform.localScale = base.transform.localScale;
            effect.transform.localEulerAngles = base.transform.localEulerAngles;
            effect.Play(targetIndex, base.transform.position, base.render);
            this.GC();
            return false;
        }
    }

	public override void setInfo()
	{
        // The area selects the case; 2x2 and 1x4 both give 4 and are told apart by width. An area
        // that is not listed leaves the sprite and scale unchanged. Scales multiply the current
        // localScale rather than replacing it.
        switch ((int)(this.rect.width * this.rect.height))
        {
            case 1:
                {
                    base.SetSprite(76);
                    base.transform.localScale = base.transform.localScale * 0.5f;
                    break;
                }
            case 2:
                {
                    base.SetSprite(77);
                    base.transform.localScale = base.transform.localScale * 0.5f;
                    break;
                }
            case 3:
                {
                    base.SetSprite(78);
                    break;
                }
            case 4:
                {
                    if ((int)this.rect.width != 2)
                    {
                        base.SetSprite(78);
                    }
                    else
                    {
                        base.SetSprite(76);
                    }
                    break;
                }
            case 6:
                {
                    base.SetSprite(75);
                    break;
                }
            case 8:
                {
                    base.SetSprite(77);
                    break;
                }
            case 9:
                {
                    base.SetSprite(76);
                    base.transform.localScale = base.transform.localScale * 1.5f;
                    break;
                }
            case 25:
                {
                    base.SetSprite(76);
                    base.transform.localScale = base.transform.localScale * 2.5f;
                    break;
                }
        }
        this.setposition();
    }

	private void setposition()
	{
        // Centres the item over the area at 0.48 per tile. For width 3 and height 2 the offset is
        // (0.48, -0.24).
        base.transform.localPosition = new Vector3((this.rect.width - 1f) / 2f * 0.48f, -(this.rect.height - 1f) / 2f * 0.48f, base.transform.localPosition.z);
        // A shape wider than it is tall is turned 90 degrees.
        if (this.rect.width > this.rect.height)
        {
            base.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
        }
        Tile tileAt = null;
        ISecondProperty item = null;
        for (int i = 0; i < this.rect.width; i++)
        {
            for (int j = 0; j < this.rect.height; j++)
            {
                // Every tile in the area is visited, and only the topmost second property is
                // checked for a cover.
                tileAt = TileController.GetTileAt((int)(this.rect.x + i), (int)(this.rect.y - j));
                if (tileAt.SecondPropertyCount > 0)
                {
                    item = tileAt.getSecondPropertyAt(tileAt.SecondPropertyCount - 1);
                    if (item.color == PropertyColor.OBJ2NDBA)
                    {
                        ((Object2ndBA)item).hidenItems = this;
                        this.level = this.level + 1;
                    }
                }
            }
        }
    }

	public override void GC()
	{
        UnityEngine.Object.Destroy(this.gameobject);
    }

	/// <summary>
	/// Reparents this item under the first OBJ2NDBA on the given tile so it moves with that cover.
	/// Nothing happens if the tile has none.
	/// </summary>
	public void SetSize1Parent(Tile _parent)
	{
        for (int i = 0; i < _parent.SecondPropertyCount; i++)
        {
            if (_parent.getSecondPropertyAt(i).color == PropertyColor.OBJ2NDBA)
            {
                Debug.Log("a");
                base.transform.SetParent(_parent.getSecondPropertyAt(i).gameobject.transform);
                return;
            }
        }
    }
}
