/*
 * When executed, plays a red fruit burst at this piece and turns qualifying pieces in the 3x3
 * block centred on its tile into sugar. It then runs the base execution and reports true.
 */
using UnityEngine;

public class Object107PrimaryProperty : PrimaryProperty {
    public override void SetInfo(int id, bool isReset) {
        color = PropertyColor.OBJECT77;
        SetSprite((int)color);
    }

    public override bool OnExecute(Tile _tile) {
        FruitExplosive fruitexp = EffectController.Instance.GetFruitExplosive();
        fruitexp.Play(transform.position, PropertyColor.RED);
        CreateSugar(_tile);
        base.OnExecute();
        return true;
    }

    public override void GC() {
        Pool.Instance.GC(PoolType.OBJ107, this);
        gameObject.SetActive(false);
    }

    private void CreateSugar(Tile _tile) {
        // Covers x-1 to x+1 by y-1 to y+1, nine positions. Sugar skips any null tile.
        for (int i = _tile.x - 1; i <= _tile.x + 1; i++) {
            for (int j = _tile.y - 1; j <= _tile.y + 1; j++) {
                Tile t = TileController.GetTileAt(i, j);
                Sugar(t);
            }
        }
    }

    private void Sugar(Tile _tile) {
        // Only tiles holding a piece whose colorId is from 2 to 9 become sugar.
        if (_tile != null && !_tile.isNullPrimaryProperty() && _tile.primaryproperty.colorId <= 9 && _tile.primaryproperty.colorId > 1) {
            GameplayController.getTileController.CreateSugar(_tile);
        }
    }
}
