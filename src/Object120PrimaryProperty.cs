/*
 * A layered piece whose hits raise its level and change its sprite. The third hit adds the tile to
 * the cake holder list instead of refreshing the sprite, and execution always returns false.
 */
using UnityEngine;

public class Object120PrimaryProperty : PrimaryProperty {

	public override void SetInfo(int id, bool isReset) {
        // Only level is read; the id and isReset arguments play no part.
        switch (level) {
            case 0:
                render.SetSprite(126);
                break;
            case 1:
                render.SetSprite(127);
                break;
            case 2:
                render.SetSprite(128);
                break;
            case 3:
                render.SetSprite(128);
                break;
        }
    }

    public override bool OnExecute(Tile _tile) {
        level += 1;
        if (level == 3) {
            GameplayController.getTileController.CakeHolder.Add(_tile);
        }
        else {
            SetInfo(121, false);
        }
        return false;
    }

    public override void GC() {
        Pool.Instance.GC(PoolType.OBJ120, this);
        gameObject.SetActive(false);
    }
}
