/*
 * A layered second property with three levels that can hide another second property. Each hit
 * bursts leaves and scores 50. The level-1 hit recycles this cover and then executes the hidden
 * item on the same tile.
 */
using System;
using UnityEngine;

public class Object2ndBA : SecondProperty
{
	public ISecondProperty hidenItems;

	public override void setInfo()
	{
        // Levels 2 and 3 share sprite 81, so dropping from 3 to 2 changes nothing on screen.
        switch (this.level)
        {
            case 1:
                base.SetSprite(80);
                this.color = PropertyColor.OBJ2NDBA;
                break;

            case 2:
                base.SetSprite(81);
                this.color = PropertyColor.OBJ2NDBA;
                break;

            case 3:
                base.SetSprite(81);
                this.color = PropertyColor.OBJ2NDBA;
                break;
        }
    }

	public override bool OnExecute(Tile _tile)
	{
        EffectController.Instance.leaf.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.leaf.Emit(10);
        GameplayController.SetScore(50);
        if (this.level != 1)
        {
            this.level = this.level - 1;
            this.setInfo();
            return false;
        }
        else
        {
            // The cover is recycled before the hidden item runs, and the method returns true even
            // when there is no hidden item.
            this.GC();
            if (this.hidenItems != null)
            {
                this.hidenItems.OnExecute(_tile);
            }
            return true;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJBA, this);
        base.gameObject.SetActive(false);
    }

	/// <summary>
	/// Recycles the hidden item without executing it. Nothing happens if there is none.
	/// </summary>
	public void ClearHiden()
	{
        if (this.hidenItems != null)
        {
            this.hidenItems.GC();
        }
    }
}
