/*
 * A primary property that, once given a color, clears a blast centred on its tile, and that
 * combines with a swapped partner tile's primary property according to the partner's effect.
 * SetInfo must run first, since it resets the property and fixes both effect and color. Row,
 * column and blast combinations go through private helpers that each end by executing both tiles'
 * properties. The two magic combinations are deferred 0.2 s through LeanTween.
 */
using UnityEngine;
public class BoomPrimaryProperty : PrimaryProperty
{
    /// <summary>
    /// Reset runs before effect and color are written, so those two survive it. Each listed color
    /// gets its own sprite id; a color missing from the switch keeps whatever sprite is showing but
    /// is still stored as the color.
    /// </summary>
    public override void SetInfo(PropertyColor mcolor)
    {
        Reset();
        effect = PrimaryPropertyEffect.BOOM;
        switch (mcolor)
        {
            case PropertyColor.BLUE:
                render.SetSprite(32);
                break;
            case PropertyColor.GREEN:
                render.SetSprite(30);
                break;
            case PropertyColor.ORANGE:
                render.SetSprite(28);
                break;
            case PropertyColor.PURPLE:
                render.SetSprite(33);
                break;
            case PropertyColor.RED:
                render.SetSprite(31);
                break;
            case PropertyColor.YELLOW:
                render.SetSprite(29);
                break;
            case PropertyColor.PINK:
                render.SetSprite(27);
                break;
            case PropertyColor.LIGHTBLUE:
                render.SetSprite(45);
                break;
        }
        this.color = mcolor;
    }

    /// <summary>
    /// Hands the blast at this tile to GameplayController with the stored color, then runs the
    /// parameterless OnExecute overload, and always reports true.
    /// </summary>
    public override bool OnExecute(Tile _tile)
    {
        GameplayController.BoomExecute(_tile, color);

        OnExecute();

        return true;
    }

    /// <summary>
    /// Returns this instance to the pool under its own pool type and hides it, so it must not be
    /// touched again until the pool hands it out anew.
    /// </summary>
    public override void GC()
    {
        Pool.Instance.GC(PoolType.BOOMPRIMARYPROPERTY,this);
        gameObject.SetActive(false);
    }

   /// <summary>
   /// Chooses the combination from the partner tile _tile1's effect. The locals effect and color
   /// shadow this property's fields, so color here is the partner's color, while this.color is this
   /// property's own.
   /// </summary>
   public override bool ActiveExecute(Tile _tile,Tile _tile1)
    {
        var effect = _tile1.primaryproperty.effect;
        var color = _tile1.primaryproperty.color;
        switch (effect)
        {
            // ROW and COLUMN both sweep three rows and three columns and differ only in order.
            // Each helper executes both tiles, so in these two cases each tile's ExecuteProperty
            // is called twice.
            case PrimaryPropertyEffect.ROW:
                ToRow(_tile,_tile1);
                ToColumn(_tile,_tile1);
                return true;
            case PrimaryPropertyEffect.COLUMN:
                ToColumn(_tile, _tile1);
                ToRow(_tile, _tile1);
                return true;
            case PrimaryPropertyEffect.BOOM:
                ToBoom(_tile,_tile1);
                return true;
            case PrimaryPropertyEffect.MAGIC:
                LeanTween.delayedCall(0.2f,()=> GameplayController.ExecuteAllColor(this.color,MatchResult.MATCH5OTHER,_tile,_tile1));
                return true;
            // Recolors from this property's color to the partner's after 0.2 s; this case, like
            // any effect not listed, ends in the final false.
            case PrimaryPropertyEffect.MAGICCOLOR:
                LeanTween.delayedCall(0.2f, () => GameplayController.ChangeAllColor(this.color, color, MatchResult.MATCH5OTHER, _tile, _tile1));
                break;

        }
        return false;
    }
    /// <summary>
    /// Sweeps the rows at y+1, y and y-1 around _tile, all in _tile's color, read once before
    /// either tile is executed.
    /// </summary>
    private void ToRow(Tile _tile,Tile _tile1)
    {
        var color = _tile.GetPrimaryColor();
        GameplayController.RowExecute(TileController.GetTileAt(_tile.x, _tile.y + 1), color);
        GameplayController.RowExecute(_tile, color);
        GameplayController.RowExecute(TileController.GetTileAt(_tile.x, _tile.y - 1), color);

        _tile1.ExecuteProperty(false, true);
        _tile.ExecuteProperty(false,true);
    }
    /// <summary>
    /// Same pattern as ToRow but for columns x+1, x and x-1, reading _tile's color at each call
    /// before the tiles are executed.
    /// </summary>
    private void ToColumn(Tile _tile,Tile _tile1)
    {
        GameplayController.ColumnExecute(TileController.GetTileAt(_tile.x + 1, _tile.y), _tile.GetPrimaryColor());
        GameplayController.ColumnExecute(_tile, _tile.GetPrimaryColor());
        GameplayController.ColumnExecute(TileController.GetTileAt(_tile.x - 1, _tile.y), _tile.GetPrimaryColor());

        _tile1.ExecuteProperty(false, true);
        _tile.ExecuteProperty(false, true);
    }
    /// <summary>
    /// Plays a blast visual on each tile, executes both, then clears a 5x5 square centred on _tile:
    /// for _tile at (3,4), x runs 1 to 5 and y runs 2 to 6, 25 cells in all.
    /// </summary>
    private void ToBoom(Tile _tile,Tile _tile1)
    {
        EffectController.Instance.GetBoomEffect().Play(_tile.transform.position, _tile.GetPrimaryColor());
        EffectController.Instance.GetBoomEffect().Play(_tile1.transform.position, _tile1.GetPrimaryColor());
        _tile1.ExecuteProperty(false, true);
        _tile.ExecuteProperty(false, true);
        for (int i = _tile.x - 2; i <= _tile.x + 2; i++)
        {
            for (int j = _tile.y - 2; j <= _tile.y + 2; j++)
            {
                GameplayController.ExecuteTileAt(i, j, true);
            }
        }
    }
}
