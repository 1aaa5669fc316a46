/*
 * Plays a line-clear flash: a colored beam at the cleared tile, upright for a column clear and
 * turned 90 degrees for anything else. It stretches from zero to twice its height over duration,
 * fades out during the second half, and then returns to the pool.
 */
using UnityEngine;

public class LineExplosive : Effect {
    [SerializeField]
    private float duration;
    private Vector3 startScale = new Vector3(1f, 0f, 1f);
    private Color defColor = new Color(1f, 1f, 1f, 1f);

    public void GC() {
        EffectController.Instance.GC(EffectName.LINEEXPLOSIVE, this);
    }

    public void Play(Vector2 position, PropertyColor color, PrimaryPropertyEffect effect) {
        AudioController.PlaySFX("sound_tool_bomb_line");
        render.SetSprite(GetSpriteIdByColor(color));
        transform.position = new Vector3(position.x, position.y, transform.position.z - 0.0001f);
        // Scale and color are reset because this pooled object ends its last play faded and
        // stretched.
        transform.localScale = startScale;
        render.color = defColor;

        Vector3 euler;

        if (effect == PrimaryPropertyEffect.COLUMN) {
            euler = Vector3.zero;
        }
        else {
            euler = new Vector3(0, 0, 90);
        }

        transform.localEulerAngles = euler;
        // The fade starts only after half the duration, so the beam stays fully opaque while it
        // first grows.
        LeanTween.delayedCall(duration / 2, () => { LeanTween.alpha(gameObject, 0f, duration / 2).setSprite(); });
        LeanTween.scaleY(gameObject, 2f, duration).setOnComplete(GC);
    }

    /// <summary>
    /// Colors without a case, such as ANY, fall back to sprite 73, and PINK shares RED's sprite.
    /// </summary>
    private int GetSpriteIdByColor(PropertyColor color) {
        switch (color) {
            case PropertyColor.BLUE:
                return 72;
            case PropertyColor.GREEN:
                return 74;
            case PropertyColor.ORANGE:
                return 75;
            case PropertyColor.PURPLE:
                return 76;
            case PropertyColor.RED:
                return 77;
            case PropertyColor.YELLOW:
                return 78;
            case PropertyColor.PINK:
                return 77;
            case PropertyColor.LIGHTBLUE:
                return 79;
            default:
                return 73;
        }
    }
}
