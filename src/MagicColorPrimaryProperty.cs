/*
 * A special piece that carries a color. When swapped with another piece it waits 0.2 seconds and
 * asks GameplayController to recolor pieces, passing a match type chosen from the partner's
 * effect, or to execute everything when the partner is also magic. SetInfo resets the piece, marks
 * it MAGICCOLOR and picks its sprite from the color.
 */
using UnityEngine;
using System;

public class MagicColorPrimaryProperty : PrimaryProperty {
    public override void SetInfo(PropertyColor mcolor) {
        Reset();
        effect = PrimaryPropertyEffect.MAGICCOLOR;
        // A color with no case keeps whatever sprite Reset left, but the color is still stored
        // below.
        switch (mcolor) {
            case PropertyColor.BLUE:
                render.SetSprite(38);
                break;
            case PropertyColor.GREEN:
                render.SetSprite(37);
                break;
            case PropertyColor.ORANGE:
                render.SetSprite(40);
                break;
            case PropertyColor.PURPLE:
                render.SetSprite(42);
                break;
            case PropertyColor.RED:
                render.SetSprite(41);
                break;
            case PropertyColor.YELLOW:
                render.SetSprite(43);
                break;
            case PropertyColor.PINK:
                render.SetSprite(39);
                break;
            case PropertyColor.LIGHTBLUE:
                render.SetSprite(46);
                break;
        }

        color = mcolor;
    }

    public override void GC() {
        Pool.Instance.GC(PoolType.MAGICCOLORPRIMARYPROPERTY, this);
        gameObject.SetActive(false);
    }

    public override bool ActiveExecute(Tile _tile, Tile _tile1) {
        // _tile1 is the swap partner. Its effect and color are copied now, and the local color
        // shadows the field, so this.color is this piece's own color.
        PrimaryPropertyEffect effect = _tile1.primaryproperty.effect;
        PropertyColor color = _tile1.primaryproperty.color;
        // Both pieces must pass isRule; otherwise nothing is queued and false is returned.
        if (!_tile.primaryproperty.isRule || !_tile1.primaryproperty.isRule) {
            return false;
        }

        // ROW, COLUMN and BOOM partners pass a MatchResult with the partner tile first. NONE and
        // SUGAR use the overload without one, and NONE keeps this tile first.
        switch (effect) {
            case PrimaryPropertyEffect.NONE:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ChangeAllColor(color, this.color, _tile, _tile1); });
                return true;

            case PrimaryPropertyEffect.ROW:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ChangeAllColor(color, this.color, MatchResult.MATCH4ROW, _tile1, _tile); });
                return true;

            case PrimaryPropertyEffect.COLUMN:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ChangeAllColor(color, this.color, MatchResult.MATCH4COLLUM, _tile1, _tile); });
                return true;

            case PrimaryPropertyEffect.BOOM:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ChangeAllColor(color, this.color, MatchResult.MATCH5OTHER, _tile1, _tile); });
                return true;

            case PrimaryPropertyEffect.SUGAR:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ChangeAllColor(color, this.color, _tile1, _tile); });
                return true;

            // Magic partners queue ExecuteAll, but the method still returns false.
            case PrimaryPropertyEffect.MAGIC:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ExecuteAll(_tile, _tile1); });
                break;
            case PrimaryPropertyEffect.MAGICCOLOR:
                LeanTween.delayedCall(0.2f, () => { GameplayController.ExecuteAll(_tile, _tile1); });
                break;
        }
        return false;
    }
}
