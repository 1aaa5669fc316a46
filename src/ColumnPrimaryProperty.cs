/*
 * A primary property that clears its tile's column in its own color and, when swapped against
 * another primary property, combines with it according to the partner's effect. SetInfo must run
 * first to reset the property and store its effect and color. Row or column partners give a cross
 * through _tile. A blast partner gives three columns and three rows through _tile1. A magic
 * partner is handed on after 0.2 s.
 */
using UnityEngine;
public class ColumnPrimaryProperty : PrimaryProperty
{
    /// <summary>
    /// Reset runs before effect and color are written; a color missing from the switch leaves the
    /// sprite as it is but is still stored.
    /// </summary>
    public override void SetInfo(PropertyColor mcolor)
    {
        Reset();
        effect = PrimaryPropertyEffect.COLUMN;
        switch (mcolor)
        {
            case PropertyColor.BLUE:
                render.SetSprite(18);
                break;
            case PropertyColor.GREEN:
                render.SetSprite(14);
                break;
            case PropertyColor.ORANGE:
                render.SetSprite(26);
                break;
            case PropertyColor.PURPLE:
                render.SetSprite(20);
                break;
            case PropertyColor.RED:
                render.SetSprite(19);
                break;
            case PropertyColor.YELLOW:
                render.SetSprite(15);
                break;
            case PropertyColor.PINK:
                render.SetSprite(21);
                break;
            case PropertyColor.LIGHTBLUE:
                render.SetSprite(44);
                break;
        }
        this.color = mcolor;
    }

    /// <summary>
    /// Clears the column through this tile with the stored color, runs the parameterless OnExecute,
    /// and always returns true.
    /// </summary>
    public override bool OnExecute(Tile _tile)
    {
        GameplayController.ColumnExecute(_tile, color);

        OnExecute();

        return true;
    }

    /// <summary>
    /// Goes back to the pool under the column pool type and is hidden until handed out again.
    /// </summary>
    public override void GC()
    {
        Pool.Instance.GC(PoolType.COLUMNPRIMARYPROPERTY,this);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// color is this tile's property color and color1 the partner's, both read up front, before
    /// either tile is executed below.
    /// </summary>
    public override bool ActiveExecute(Tile _tile,Tile _tile1)
    {
        var effect = _tile1.primaryproperty.effect;
        var color = _tile.primaryproperty.color;
        var color1 = _tile1.primaryproperty.color;


        switch (effect)
        {
            // Both properties fire and both tiles execute first. A column in _tile's color and a
            // row in the partner's color then cross at _tile. The COLUMN case below does exactly
            // the same.
            case PrimaryPropertyEffect.ROW:
                _tile.primaryproperty.OnExecute();
                _tile1.primaryproperty.OnExecute();
                _tile.ExecuteProperty(false, true,true);
                _tile1.ExecuteProperty(false, true, true);

                GameplayController.ColumnExecute(_tile, color);
                GameplayController.RowExecute(_tile, color1);
                return true;
            case PrimaryPropertyEffect.COLUMN:
                _tile.primaryproperty.OnExecute();
                _tile1.primaryproperty.OnExecute();
                _tile.ExecuteProperty(false, true, true);
                _tile1.ExecuteProperty(false, true, true);

                GameplayController.ColumnExecute(_tile, color);
                GameplayController.RowExecute(_tile, color1);
                return true;
            case PrimaryPropertyEffect.BOOM:
                ToBoom(_tile,_tile1);
                return true;
            // Passes this property's color and the MATCH4COLLUM result on after 0.2 s.
            case PrimaryPropertyEffect.MAGIC:
                LeanTween.delayedCall(0.2f, () => GameplayController.ExecuteAllColor(this.color, MatchResult.MATCH4COLLUM, _tile, _tile1));
                return true;
            // Does nothing here and falls through to return false, as does any effect not listed.
            case PrimaryPropertyEffect.MAGICCOLOR:

                break;

        }
        return false;
    }
    /// <summary>
    /// Centred on _tile1 rather than _tile, it sweeps columns x-1, x and x+1 and rows y-1, y and
    /// y+1, all in this property's color. Unlike the ROW and COLUMN cases, it executes neither
    /// tile's property itself.
    /// </summary>
    private void ToBoom(Tile _tile,Tile _tile1)
    {

        GameplayController.ColumnExecute(_tile1, color);
        GameplayController.ColumnExecute(TileController.GetTileAt(_tile1.x + 1, _tile1.y), color);
        GameplayController.ColumnExecute(TileController.GetTileAt(_tile1.x - 1, _tile1.y), color);

        GameplayController.RowExecute(_tile1, color);
        GameplayController.RowExecute(TileController.GetTileAt(_tile1.x, _tile1.y + 1), color);
        GameplayController.RowExecute(TileController.GetTileAt(_tile1.x, _tile1.y - 1), color);
    }
}
