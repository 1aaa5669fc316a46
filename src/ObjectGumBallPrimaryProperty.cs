/*
 * A three-level piece whose colorId is 94, 95 or 96 for levels 1 to 3, each with its own colour
 * sprite. Every hit plays a gumball burst and a sound. Levels above 1 drop one and stay, while
 * level 1 clears through the base class.
 */
using System;
using UnityEngine;

public class ObjectGumBallPrimaryProperty : PrimaryProperty
{
	public override void SetInfo(int id, bool isReset)
	{
        switch (this.level)
        {
            case 1:
                this.color = PropertyColor.GUMBALL_1;
                this.colorId = 94;
                break;

            case 2:
                this.color = PropertyColor.GUMBALL_2;
                this.colorId = 95;
                break;

            case 3:
                this.color = PropertyColor.GUMBALL_3;
                this.colorId = 96;
                break;
        }
        base.SetSprite((int)this.color);
    }

	public override bool OnExecute(Tile _tile)
	{
        EffectController.Instance.gumball.transform.position = new Vector3(_tile.transform.position.x, _tile.transform.position.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.gumball.Emit(10);
        AudioController.PlaySFX("mutongclear_jelly");
        if (this.level == 1)
        {
            base.OnExecute();
            return true;
        }
        else
        {
            this.level = this.level - 1;
            // isReset is passed as true here. This SetInfo ignores both arguments and works from
            // level alone.
            this.SetInfo(94, true);
            return false;
        }
    }

	public override void GC()
	{
        Pool.Instance.GC(PoolType.OBJBG, this);
        base.gameObject.SetActive(false);
    }
}
