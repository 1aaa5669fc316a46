/*
 * Spins, grows and fades a rainbow burst on a tile. Halfway through it can recolor the tile's
 * piece and spawn a special piece there. At the end, a MAGIC swap with no match executes the tile
 * before the effect returns to the pool.
 */
using UnityEngine;
using System;

public class RainbowEffect : Effect {
    [SerializeField]
    private float duration;
    [SerializeField]
    private tk2dSprite flash;

    public void Play(Vector2 position, Tile tile, PropertyColor color, MatchResult rs, PrimaryPropertyEffect effecttype) {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        // Color and scale start from fixed values because the pooled object ends its last play
        // faded and enlarged.
        render.color = new Color(1f, 1f, 1f, 1f);
        transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        LeanTween.rotateAroundLocal(gameObject, Vector3.forward, 360, duration);
        LeanTween.scale(gameObject, new Vector3(1.5f, 1.5f, 1f), duration);
        LeanTween.alpha(gameObject, 0.3f, duration).setSprite().setOnComplete(() => { GC(tile, color, rs, effecttype); });
        // The midpoint step runs only for a match result above zero or a MAGICCOLOR swap.
        if (rs > 0|| effecttype == PrimaryPropertyEffect.MAGICCOLOR)
            LeanTween.delayedCall(duration / 2, () => { Complete(tile, color, rs, effecttype); });
    }

    private void GC(Tile tile, PropertyColor color, MatchResult rs, PrimaryPropertyEffect effecttype) {
        if (rs == MatchResult.NONE && effecttype == PrimaryPropertyEffect.MAGIC) {
            tile.ExecuteProperty(false,false);
        }
        EffectController.Instance.GC(EffectName.RAINBOWEFFECT, this);
    }

    private void Complete(Tile tile, PropertyColor color, MatchResult rs, PrimaryPropertyEffect effecttype) {
        PropertyColor color_ = color;

        // MAGIC keeps the piece's current color. Any other effect first recolors the piece to the
        // passed color.
        if (effecttype == PrimaryPropertyEffect.MAGIC && !tile.isNullPrimaryProperty()) {
            color_ = tile.primaryproperty.color;
        }
        else if (!tile.isNullPrimaryProperty()) {
            tile.primaryproperty.SetInfo(color);
        }

        MagicColorEffect(tile, color_, rs);
    }

    private void MagicColorEffect(Tile tile, PropertyColor color, MatchResult rs) {
        MatchResult rs_ = rs;
        switch (rs) {
            case MatchResult.MATCH4ROW:
                // Range(4, 6) returns 4 or 5, so a four-in-a-row becomes either a row or a column
                // piece with even odds.
                rs_ = UnityEngine.Random.Range(4, 6) == 4 ? MatchResult.MATCH4ROW : MatchResult.MATCH4COLLUM;
                break;

            case MatchResult.MATCH4COLLUM:
                rs_ = UnityEngine.Random.Range(4, 6) == 5 ? MatchResult.MATCH4COLLUM : MatchResult.MATCH4ROW;
                break;
        }

        // A special piece spawns only over a plain piece (effect NONE) and only for a positive
        // match result.
        if (!tile.isNullPrimaryProperty() && tile.primaryproperty.effect == PrimaryPropertyEffect.NONE && rs > 0) {
            GameplayController.SpawnSpecialPrimary(rs_, tile, color, 0f);
        }
    }
}
