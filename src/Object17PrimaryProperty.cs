/*
 * A piece with no levels that is used up when it moves onto a tile whose topmost second property
 * is a BQ_PANEL. It scores 50 and leaves the board instead of moving on.
 */
using System;
using UnityEngine;

public class Object17PrimaryProperty : PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
	}

	public override void MoveNext(Tile _tile, int changeat)
	{
        // Only the last second property counts, and a tile with none always moves the piece
        // normally.
        if (_tile.SecondPropertyCount > 0 && _tile.getSecondPropertyAt(_tile.SecondPropertyCount - 1).color == PropertyColor.BQ_PANEL)
        {
            this.Execute(_tile);
        }
        else
        {
            base.MoveNext(_tile, changeat);
        }
    }

	public void Execute(Tile _tile)
	{
        GameplayController.SetScore(50);
        // The piece is detached from the tile and isStick is cleared before OnExecute runs the
        // base execute.
        _tile.primaryproperty = null;
        base.isStick = false;
        OnExecute(_tile);
    }

	public override bool OnExecute(Tile _tile)
	{
        GameplayController.DecreaseOnboardSpecialObject(this);
        base.OnExecute();
        return true;
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJ17, this);
        base.gameObject.SetActive(false);
    }
}
