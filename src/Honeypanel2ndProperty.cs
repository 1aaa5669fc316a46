/*
 * When executed, counts this panel's color against the level goals and sends a flying icon from
 * the tile toward the matched goal. It then deactivates itself and returns to its pool.
 */
using UnityEngine;

public class Honeypanel2ndProperty : SecondProperty {
    public override bool OnExecute(Tile _tile) {
        int targetindex = GameplayController.GoalCheck(color, PrimaryPropertyEffect.NONE);
        FlyingTargetObject effect = EffectController.Instance.GetFlyingTargetObject();
        effect.Play(targetindex, _tile.transform.position, render);
        GC();
        return true;
    }

    public override void GC() {
        gameobject.SetActive(false);
        Pool.Instance.Honeypanel2ndPropertystack.Add(this);
        transform.SetParent(Pool.Instance.transform);
    }
}
