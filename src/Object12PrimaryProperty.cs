/*
 * A primary piece with five levels, each with its own colour sprite. A hit at level 2 or more
 * strips one level and bursts honey at the tile, and only a hit at level 1 clears it through the
 * base class.
 */
using System;
using UnityEngine;

public class Object12PrimaryProperty : PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
        // A level outside 1 to 5 leaves color unchanged, so the sprite stays as it was last set.
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.OBJECT12_1;
                break;

            case 2:
                this.color = PropertyColor.OBJECT12_2;
                break;

            case 3:
                this.color = PropertyColor.OBJECT12_3;
                break;

            case 4:
                this.color = PropertyColor.OBJECT12_4;
                break;

            case 5:
                this.color = PropertyColor.OBJECT12_5;
                break;
        }
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        // A hit above level 1 keeps the piece on its tile and returns false; level 3 becomes 2,
        // for example. Reassigning TileParent.primaryproperty makes the tile point at this piece
        // again after the refresh.
        if (this.level > 1)
        {
            this.level = this.level - 1;
            this.SetInfo(12, false);
            base.TileParent.primaryproperty = this;
            EffectController.Instance.honey.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
            EffectController.Instance.honey.Emit(10);
            return false;
        }
        else
        {
            base.OnExecute();
            return true;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJ12, this);
        base.gameObject.SetActive(false);
    }
}
