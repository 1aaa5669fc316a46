/*
 * A four-level second property tied to the OBJ2NDCQ_1 goal. Every hit, not only the last, checks
 * that goal, adds 50 points and plays a stone burst. When a matching goal is found, its display is
 * updated and bounced. The level-1 hit recycles the piece.
 */
using System;
using UnityEngine;

public class Object2ndCQ : SecondProperty
{
	public ISecondProperty hidenItems;

	public override void setInfo()
	{
        // The colour, and therefore the sprite, follows the level. A level outside 1 to 4 keeps
        // the previous colour.
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.OBJ2NDCQ_1;
                break;

            case 2:
                this.color = PropertyColor.OBJ2NDCQ_2;
                break;

            case 3:
                this.color = PropertyColor.OBJ2NDCQ_3;
                break;

            case 4:
                this.color = PropertyColor.OBJ2NDCQ_4;
                break;
        }
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        // Only a non-negative result is used, as an index into the level's primary objectives.
        int targetIndex = GameplayController.GoalCheck(PropertyColor.OBJ2NDCQ_1, PrimaryPropertyEffect.NONE);
        GameplayController.SetScore(50);
        EffectController.Instance.stone.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.stone.Emit(10);
        AudioController.PlaySFX("bingclear_jelly");
        if (targetIndex >= 0)
        {
            Goal goal = GameplayController.Instance.levelinfo.objective.primary[targetIndex];
            goal.obj.UpdateInfo(goal.reached);
            goal.obj.Bounce();
        }
        if (this.level != 1)
        {
            this.level = this.level - 1;
            this.setInfo();
            return false;
        }
        else
        {
            this.GC();
            return true;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJCQ, this);
        base.gameObject.SetActive(false);
    }
}
