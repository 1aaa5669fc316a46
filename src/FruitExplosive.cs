/*
 * Plays a colored fruit-burst animation at a position. When the clip fires its event frame, a
 * circle explosion and eight white-star particles appear at that spot, and when the clip finishes
 * the effect returns to the pool. The color-based Play stores position and color first, because
 * both callbacks read them later.
 */
using UnityEngine;

public class FruitExplosive : Effect, IEffect {
    #region IEffect implementation
    private string aniName;
    private Vector2 pos;
    private PropertyColor _color;

    /// <summary>
    /// Reads pos and _color saved by the color-based Play. The shared whitestar emitter is moved
    /// there but keeps its own z.
    /// </summary>
    public void EventTriggered(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip, int f) {
        CircleExplosive circle = EffectController.Instance.GetCircleExplosive() as CircleExplosive;
        circle.Play(pos, _color);
        EffectController.Instance.whitestar.transform.position = new Vector3(pos.x, pos.y, EffectController.Instance.whitestar.transform.position.z);
        EffectController.Instance.whitestar.Emit(8);
    }

    public void GC() {
        EffectController.Instance.GC(EffectName.FRUIT_EXPLOSIVE, this);
    }

    public void OnComplete(tk2dSpriteAnimator ani, tk2dSpriteAnimationClip clip) {
        GC();
    }

    public void Play(Vector2 position, PropertyColor color) {
        pos = position;
        _color = color;
        // A color with no case here, such as ANY, returns before anything plays, so no callback is
        // set for this play.
        switch (color) {
            case PropertyColor.BLUE:

                break;
            case PropertyColor.LIGHTBLUE:

                break;
            case PropertyColor.GREEN:

                break;
            case PropertyColor.ORANGE:

                break;
            case PropertyColor.PURPLE:

                break;
            case PropertyColor.RED:

                break;
            case PropertyColor.YELLOW:

                break;
            case PropertyColor.PINK:
                break;
            default:
                return;
        }

        // The clip name is the enum name, e.g. RED plays the clip named "RED".
        aniName = color.ToString();
        Play(position, aniName);
    }

    #endregion

    /// <summary>
    /// play this fruit fx in 'position' with 'name' animation
    /// and register two callback: ani.AnimationCompleted and ani.AnimationEventTriggered
    /// </summary>
    public void Play(Vector2 position, string name) {
        // With no animator, nothing moves or plays and no callbacks are set.
        if (animator != null) {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
            animator.PlayFromFrame(name, 0);
            // Callbacks are assigned rather than added, so each Play replaces the handlers left by
            // a previous use of this pooled animator.
            animator.AnimationCompleted = OnComplete;
            animator.AnimationEventTriggered = EventTriggered;
        }
    }
}
