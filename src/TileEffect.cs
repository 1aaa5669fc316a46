/*
 * Marks a tile with a row or column highlight whose alpha pulses between full and zero with no
 * end. GC cancels that tween and returns the effect to the pool.
 */
using UnityEngine;

public class TileEffect : Effect {
    LTDescr lt;

    public void Play(int mode, Vector2 pos) {
        transform.position = new Vector3(pos.x, pos.y);
        // Mode 1 is row and 2 is column; any other mode calls GC at once.
        switch (mode) {
            case 1: // row
                render.SetSprite(166);
                break;
            case 2: // col
                render.SetSprite(167);
                break;
            default:
                GC();
                break;
        }
        render.color = new Color(1f, 1f, 1f, 1f);
        // A loop count of -1 repeats with no end, so only the cancel in GC stops it.
        lt = LeanTween.alpha(gameObject, 0f, 1).setLoopPingPong(-1).setSprite();
    }

    public void GC() {
        LeanTween.cancel(gameObject);
        EffectController.Instance.GC(EffectName.TILEEFFECT, this);
    }
}
