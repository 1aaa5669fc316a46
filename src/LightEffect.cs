/*
 * Stretches a beam from a start point toward a target tile, then starts a rainbow effect on that
 * tile. After 0.6 seconds it shrinks the beam back and returns it to the pool. The grow time is
 * the distance divided by 0.48, times duration, and the shrink takes half of that.
 */
using UnityEngine;

public class LightEffect : Effect {
    public float duration;
    public float realduration;
    private float dfscale = 0.18f;

    public void Play(Vector3 position, Tile tiletarget, PropertyColor color, MatchResult rs, PrimaryPropertyEffect effecttype) {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        float distance = Vector2.Distance(position, tiletarget.transform.position);
        float time = distance / 0.48f;
        transform.localScale = new Vector3(0.5f, 0, 1);
        Vector3 dis = tiletarget.transform.position - position;
        // The angle points from the target back to the start; adding 90 turns the sprite's local
        // +y axis to point from the start toward the target, the axis the beam grows along.
        float angle = Mathf.Atan2(position.y - tiletarget.transform.position.y, position.x - tiletarget.transform.position.x) * 180 / Mathf.PI + 90;
        transform.localEulerAngles = new Vector3(0, 0, angle);
        realduration = time * duration;
        // The final Y scale is 0.18 per 0.48 units of distance, e.g. 0.96 units apart scales to
        // 0.36 over twice the duration.
        LeanTween.scaleY(gameObject, dfscale * time, realduration).setOnComplete(() => { Wait(tiletarget, rs,color,effecttype); });
    }

    private void Wait(Tile tile, MatchResult rs,PropertyColor color, PrimaryPropertyEffect effecttype) {
        // The beam holds for 0.6 seconds while the rainbow plays on the tile, then shrinks.
        LeanTween.delayedCall(0.6f, () => { Complete(tile, rs); });
        EffectController.Instance.GetRainbowEffect().Play(tile.transform.position, tile,color, rs,effecttype);
    }

    private void Complete(Tile tile, MatchResult rs) {
        LeanTween.scaleY(gameObject, 0, realduration / 2).setOnComplete(GC);
    }

    private void GC() {
        EffectController.Instance.GC(EffectName.LIGHTEFFECT, this);
    }
}
