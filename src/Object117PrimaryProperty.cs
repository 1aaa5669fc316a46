/*
 * A layered piece: each execution raises its level and swaps the sprite, and on the third hit its
 * parent tile is added to the honey holder list. Execution always returns false, and Reset drops
 * it back to level 0.
 */
using UnityEngine;
using System;

public class Object117PrimaryProperty : PrimaryProperty {
    public override void SetInfo(int id, bool isReset) {
        color = PropertyColor.OBJECT117;
        // Level 0 uses the color value as sprite id. Levels above 3 match no case, so they keep
        // the last sprite.
        switch (level) {
            case 0:
                SetSprite((int)color);
                break;
            case 1:
                SetSprite(54);
                break;
            case 2:
                SetSprite(55);
                break;
            case 3:
                SetSprite(53);
                break;
        }
    }

    public override bool OnExecute(Tile _tile) {
        level += 1;
        SetInfo(117, false);
        if (level == 3) {
            GameplayController.getTileController.honeyholderList.Add(TileParent);
        }
        return false;
    }

    public void Reset() {
        level = 0;
        SetInfo(117, false);
    }

    public override void GC() {
        Pool.Instance.GC(PoolType.OBJ117, this);
        gameObject.SetActive(false);
    }
}
