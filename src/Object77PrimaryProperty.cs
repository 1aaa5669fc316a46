/*
 * A single-level piece that leaves a honey panel behind. Creating the panel on the given tile is
 * queued in the parent tile's AfferExecuteProperty callback, which is set before the base execute
 * runs.
 */
using System;
using UnityEngine;

public class Object77PrimaryProperty : PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
        this.color = PropertyColor.OBJECT77;
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        base.TileParent.AfferExecuteProperty = () =>
        {
            GameplayController.getTileController.CreateHoneyPanel(_tile, false);
        }
      ;
        base.OnExecute();
        return true;
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJ77, this);
        base.gameObject.SetActive(false);
    }
}
