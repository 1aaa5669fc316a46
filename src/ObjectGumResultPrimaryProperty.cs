/*
 * A variant of the spreading Object18 piece with its own colour, gumball effects and pool. Level 2
 * shows the Level2 overlay and sets isThrow. A hit lowers the level, and the level-1 hit clears
 * the piece and the isActiveObject18 flag. Replication spreads to a neighbour whose primary has
 * isRule, trying vertical neighbours first, but skips any neighbour whose top second property is
 * OnTop. It builds the copy at level 1 through CreateObjectGumResult.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectGumResultPrimaryProperty : Object18PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.GUMBALL_RESULT;
                // Thanks to the activeSelf check, repeated level-1 calls leave z unchanged.
                if (this.Level2.activeSelf)
                    this.Level2.transform.localPosition = this.Level2.transform.localPosition + new Vector3(0f, 0f, 0.001f);
                this.Level2.SetActive(false);
                this.isThrow = false;
                break;

            case 2:
                this.color = PropertyColor.GUMBALL_RESULT;
                GameObject level2 = this.Level2;
                // When the overlay comes into view its z is nudged 0.001 toward the camera; level 1
                // puts it back when it hides.
                if (!level2.activeSelf)
                    level2.transform.localPosition = level2.transform.localPosition - new Vector3(0f, 0f, 0.001f);
                this.Level2.SetActive(true);
                this.isThrow = true;
                break;
        }
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        EffectController.Instance.gumball.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.gumball.Emit(10);
        // No cloud animation plays here, only the gumball burst.
        if (this.level <= 1)
        {
            GameplayController.DecreaseOnboardSpecialObject(this);
            GameplayController.getTileController.isActiveObject18 = false;
            base.OnExecute();
            return true;
        }
        else
        {
            this.level = this.level - 1;
            this.SetInfo(18, false);
            return false;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJ106, this);
        base.gameObject.SetActive(false);
    }

	/// <summary>
	/// This private method hides the parent's private checkNer. The inherited InSizeCheck still
	/// calls the parent version, which has no OnTop test.
	/// </summary>
	private Tile checkNer(List<Tile> list)
	{
        for (int i = 0; i < list.Count; i++)
        {
            // A tile qualifies if it has a primary with isRule and either no second properties or
            // a topmost one without OnTop, such as anything other than the CAB3 cover.
            if (!list[i].isNullPrimaryProperty() && list[i].primaryproperty.isRule && (list[i].SecondPropertyCount == 0 || !list[i].getSecondPropertyAt(list[i].SecondPropertyCount - 1).OnTop))
            {
                return list[i];
            }
        }
        return null;
    }

	public override void Replication()
	{
        Tile target = this.checkNer(base.TileParent.NextDoorTileY);
        if (target == null)
        {
            target = this.checkNer(base.TileParent.NextDoorTileX);
        }
        if (target != null)
        {
            // Same offset as the parent class: 0.48 per tile from the target back to this tile,
            // with the root z doubled.
            Vector3 startOffset = new Vector3((base.TileParent.x - target.x) * 0.48f, (base.TileParent.y - target.y) * 0.48f, GameConfig.RootPrimaryPropertyPosition.z * 2f);
            IPrimaryProperty replaced = target.primaryproperty;
            target.primaryproperty = null;
            // No SetInfo call follows on the new copy here.
            PrimaryProperty spread = GameplayController.getTileController.CreateObjectGumResult(target, startOffset, 1);
            // The old primary is collected only after the 0.5 s slide ends.
            LeanTween.moveLocal(spread.gameObject, GameConfig.RootPrimaryPropertyPosition, 0.5f).setOnComplete(() =>
            {
                replaced.GC();
            }
          );
        }
    }
}
