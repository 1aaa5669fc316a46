/*
 * A two-level second property that pins the primary under it: SetPrimary clears isMoveable. The
 * final hit sets isMoveable back and queues the piece for a match check before recycling the
 * cover.
 */
using System;
using UnityEngine;

public class Object2ndGQ : SecondProperty
{
	public override void setInfo()
	{
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.OBJ2NDGQ;
                break;

            case 2:
                this.color = PropertyColor.OBJ2NDGQ_1;
                break;
        }
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        EffectController.Instance.GQ.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.GQ.Emit(10);
        AudioController.PlaySFX("nikuaiclear_jelly");
        if (this.level != 1)
        {
            this.level = this.level - 1;
            this.setInfo();
            return false;
        }
        else
        {
            // The primary is released before GC, so it can move and match again once the cover is
            // gone. An empty tile skips this step.
            if (!_tile.isNullPrimaryProperty())
            {
                _tile.primaryproperty.isMoveable = true;
                GameplayController.MatchCheckTileListAdd((PrimaryProperty)_tile.primaryproperty);
            }
            this.GC();
            return true;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJGQ, this);
        base.gameObject.SetActive(false);
    }

	/// <summary>
	/// Only isMoveable is cleared; unlike the CAB3 cover, isRule is left as it is.
	/// </summary>
	public override void SetPrimary()
	{
        if (!this.parent.isNullPrimaryProperty())
        {
            this.parent.primaryproperty.isMoveable = false;
        }
    }
}
