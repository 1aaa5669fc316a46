/*
 * A piece whose sprite id is its color value; it returns to its own pool type when collected.
 */
using UnityEngine;
using System;

public class Object121PrimaryProperty : PrimaryProperty {

	public override void SetInfo(int id, bool isReset) {
        render.SetSprite((int)color);
    }

    public override void GC() {
        Pool.Instance.GC(PoolType.OBJ121, this);
        gameObject.SetActive(false);
    }
}
