/*
 * Flies a copy of a cleared tile's sprite along a curved spline to the icon of the matching level
 * goal, and then updates and bounces that icon. After that it resets its own transform and returns
 * itself to the effect pool. GC reads the goal that Play stores, so Play must run first.
 */
using UnityEngine;

public class FlyingTargetObject : Effect {
    [SerializeField]
    private float duration;
    private Goal goal;

    /// <summary>
    /// play effect follow the goal's target
    /// </summary>
    public void Play(int targetIndex, Vector2 position, tk2dSprite sprite) {
        render.SetSprite(sprite.Collection, sprite.spriteId);
        goal = GameplayController.Instance.levelinfo.objective.primary[targetIndex];
        // The z is taken from the goal icon and offset by 0.0001, so the whole arc keeps one depth
        // all the way to the target.
        transform.position = new Vector3(position.x, position.y, goal.obj.transform.position.z - 0.0001f);
        Vector3 des = new Vector3(goal.obj.transform.position.x, goal.obj.transform.position.y, transform.position.z);
        float dis = Vector2.Distance(position, des);
        float dis_a = 0.5f;

        if (position.x < 0) {
            dis_a = -dis_a;
        }

        // The control point sits halfway across, pushed 0.5 left or right by the sign of the start
        // x, at one sixth of the summed y values. E.g. start (1,2) to goal (3,4) gives mid (2.5,
        // 1).
        Vector3 mid_pos = new Vector3(((des.x + position.x) / 2) + dis_a, (des.y + position.y) / 6, des.z);

        // Start and end are repeated because LeanTween's spline uses the outer points as control
        // handles. Travel time scales with distance: 0.96 units apart at duration 1 takes 2
        // seconds.
        LeanTween.moveSpline(gameObject, new Vector3[] { transform.position, transform.position, mid_pos, des, des }, (dis / 0.48f) * duration).setOnComplete(GC);
    }

    /// <summary>
    /// GC this.gameobject
    /// </summary>
    public void GC() {
        goal.obj.UpdateInfo(goal.reached);
        goal.obj.Bounce();
        transform.localScale = Vector3.one;
        transform.localEulerAngles = Vector3.zero;
        EffectController.Instance.GC(EffectName.FLYINGTARGETOBJECT, this);
    }
}
