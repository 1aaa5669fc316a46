/*
 * A spreading piece with two levels. Level 2 shows the Level2 overlay and sets isThrow, every hit
 * plays a cloud animation, and the level-1 hit removes the piece and clears the tile controller's
 * isActiveObject18 flag. InSizeCheck and Replication both use checkNer to scan the parent tile's
 * NextDoorTileY and NextDoorTileX lists for a neighbour whose primary has isRule set. Replication
 * replaces that neighbour's primary with a new level-1 copy that slides in from this tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class Object18PrimaryProperty : PrimaryProperty
{
	[SerializeField]
	protected GameObject Level2;

	public override void SetInfo(int id, bool isReset)
	{
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.OBJECT18;
                this.Level2.SetActive(false);
                this.isThrow = false;
                break;

            case 2:
                this.color = PropertyColor.OBJECT18;
                this.Level2.SetActive(true);
                this.isThrow = true;
                break;
        }
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        // The cloud effect plays on every hit, whether the piece is cleared or only drops a level.
        // Its animator callbacks are assigned again before each play.
        FruitExplosive fruitExplosive = EffectController.Instance.GetFruitExplosive();
        fruitExplosive.animator.AnimationCompleted = fruitExplosive.OnComplete;
        fruitExplosive.animator.AnimationEventTriggered = fruitExplosive.EventTriggered;
        fruitExplosive.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, fruitExplosive.transform.position.z);
        fruitExplosive.animator.PlayFromFrame("cloud", 0);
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
        Pool.Instance.GC(PoolType.OBJ18, this);
        base.gameObject.SetActive(false);
    }

	/// <summary>
	/// Returns true only when no neighbour on either axis holds a primary with isRule, meaning
	/// there is nowhere to spread.
	/// </summary>
	public bool InSizeCheck()
	{
        if (this.checkNer(base.TileParent.NextDoorTileX) != null || this.checkNer(base.TileParent.NextDoorTileY) != null)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

	/// <summary>
	/// Returns the first tile in list order that has a primary with isRule set, or null if there is
	/// none.
	/// </summary>
	private Tile checkNer(List<Tile> list)
	{
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].isNullPrimaryProperty() && list[i].primaryproperty.isRule)
            {
                return list[i];
            }
        }
        return null;
    }

	public virtual void Replication()
	{
        // Vertical neighbours are tried before horizontal ones.
        Tile target = checkNer(base.TileParent.NextDoorTileY);
        if (target == null)
        {
            target = checkNer(base.TileParent.NextDoorTileX);
        }
        if (target != null)
        {
            // The offset runs from the target back to this tile at 0.48 per tile step. For a
            // target one column over (target.x = x + 1), the x offset is -0.48. The z value is
            // double the root z.
            Vector3 startOffset = new Vector3((base.TileParent.x - target.x) * 0.48f, (base.TileParent.y - target.y) * 0.48f, GameConfig.RootPrimaryPropertyPosition.z * 2f);
            IPrimaryProperty replaced = target.primaryproperty;
            target.primaryproperty = null;
            PrimaryProperty spread = GameplayController.getTileController.CreateObject18(target, startOffset, 1, true);
            spread.SetInfo(18, true);
            // The replaced primary is collected only when the 0.5 s slide finishes, so it stays
            // under the newcomer until then.
            LeanTween.moveLocal(spread.gameObject, GameConfig.RootPrimaryPropertyPosition, 0.5f).setOnComplete(() =>
            {
                replaced.GC();
            }
          );
        }
    }
}
