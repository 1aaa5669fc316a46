/*
 * A three-level second property, drawn on top, that locks the primary beneath it: SetPrimary
 * clears that primary's isRule and isMoveable. Each hit bursts bubbles and plays a sound. The
 * level-1 hit recycles the cover and hands the freed primary on, either refreshing it and queuing
 * a match check or executing it as an Object17 piece.
 */
using System;
using UnityEngine;

public class Object2ndCAB3 : SecondProperty
{
	public override void setInfo()
	{
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.OBJ2NDCAB3_1;
                break;

            case 2:
                this.color = PropertyColor.OBJ2NDCAB3_2;
                break;

            case 3:
                this.color = PropertyColor.OBJ2NDCAB3_3;
                break;
        }
        base.SetSprite((int)this.color);
        // OnTop is set on every refresh. The gum-result spread skips any tile whose top second
        // property has it.
        base.OnTop = true;
    }

	public override bool OnExecute(Tile _tile)
	{
        EffectController.Instance.Bubble.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.Bubble.Emit(10);
        AudioController.PlaySFX("DonutsShocked");
        if (this.level != 1)
        {
            this.level = this.level - 1;
            this.setInfo();
            return false;
        }
        else
        {
            this.GC();
            // A tile with no primary piece has nothing to release. Colour ids 17, 45 and 46 are
            // handled as Object17 and consumed. Any other id is refreshed and queued for a match
            // check.
            if (_tile.isNullPrimaryProperty())
                return true;
            if (_tile.primaryproperty.colorId != 17 && _tile.primaryproperty.colorId != 45 && _tile.primaryproperty.colorId != 46)
            {
                // SetInfo is called with the piece's own colorId before the piece joins the
                // match-check list.
                _tile.primaryproperty.SetInfo(_tile.primaryproperty.colorId, false);
                GameplayController.MatchCheckTileListAdd((PrimaryProperty)_tile.primaryproperty);
            }
            else
            {
                ((Object17PrimaryProperty)_tile.primaryproperty).Execute(_tile);
            }
            return true;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJCAB3, this);
        base.gameObject.SetActive(false);
    }

	/// <summary>
	/// Acts on the parent tile and leaves a tile with no primary unchanged.
	/// </summary>
	public override void SetPrimary()
	{
        if (!this.parent.isNullPrimaryProperty())
        {
            this.parent.primaryproperty.isRule = false;
            this.parent.primaryproperty.isMoveable = false;
        }
    }
}
