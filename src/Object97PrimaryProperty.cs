/*
 * A goal piece that checks its colour against the goals when hit and sends a flying copy to the
 * matching one. It always returns false and never calls the base execute, so it stays on the
 * board.
 */
using System;
using UnityEngine;

public class Object97PrimaryProperty : PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
        this.color = PropertyColor.OBJECT97;
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        int targetIndex = GameplayController.GoalCheck(this.color, PrimaryPropertyEffect.NONE);
        if (targetIndex > -1)
        {
            EffectController.Instance.GetFlyingTargetObject().Play(targetIndex, _tile.transform.position, base.render);
        }
        return false;
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJ97, this);
        base.gameObject.SetActive(false);
    }
}
