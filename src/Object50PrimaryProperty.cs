/*
 * A three-level piece whose colorId is 79, 78 or 50 for levels 3, 2 and 1. SetInfo clears isRule
 * and sets isMoveable every time it runs. Each hit lowers the onboard special-object count and
 * adds 50 points. Higher levels drop one level with a chocolate burst and stay, while level 1
 * clears through the base class.
 */
using System;
using UnityEngine;

public class Object50PrimaryProperty : PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
        base.isRule = false;
        base.isMoveable = true;
        // color is not set here; each level pairs a sprite with a colorId directly.
        switch (this.level)
        {
            case 1:
                base.SetSprite(36);
                base.colorId = 50;
                break;

            case 2:
                base.SetSprite(74);
                base.colorId = 78;
                break;

            case 3:
                base.SetSprite(131);
                base.colorId = 79;
                break;
        }
    }

	public override bool OnExecute(Tile _tile)
	{
        // The count drops on every hit, including hits that only lower the level.
        GameplayController.DecreaseOnboardSpecialObject(this);
        GameplayController.SetScore(50);
        if (this.level <= 1)
        {
            base.OnExecute();
            return true;
        }
        else
        {
            EffectController.Instance.chocolate.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
            EffectController.Instance.chocolate.Emit(10);
            AudioController.PlaySFX("ChocolateBar");
            this.level = this.level - 1;
            this.SetInfo(50, false);
            return false;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJ50, this);
        base.gameObject.SetActive(false);
    }
}
