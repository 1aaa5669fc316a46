/*
 * A piece that clears its row: it shows a sprite for each colour, clears its row when executed,
 * and resolves a swap with another special piece in ActiveExecute. It goes back to the
 * ROWPRIMARYPROPERTY pool instead of the normal one.
 */
using UnityEngine;

public class RowPrimaryProperty : PrimaryProperty
{
	/// <summary>
	/// A colour not listed keeps the old sprite but still takes the colour. Reset is not called, so
	/// effect and flags are kept.
	/// </summary>
	public override void SetInfo(PropertyColor mcolor)
	{
		switch (mcolor)
		{
		case PropertyColor.BLUE:
			render.SetSprite(13);
			break;
		case PropertyColor.GREEN:
			render.SetSprite(16);
			break;
		case PropertyColor.ORANGE:
			render.SetSprite(23);
			break;
		case PropertyColor.PURPLE:
			render.SetSprite(25);
			break;
		case PropertyColor.RED:
			render.SetSprite(24);
			break;
		case PropertyColor.YELLOW:
			render.SetSprite(17);
			break;
		case PropertyColor.PINK:
			render.SetSprite(22);
			break;
		case PropertyColor.LIGHTBLUE:
			render.SetSprite(47);
			break;
		}
		color = mcolor;
	}

	public override bool OnExecute(Tile _tile)
	{
		GameplayController.RowExecute(_tile, color);
		OnExecute();
		return true;
	}

	/// <summary>
	/// Unlike the base GC, position and scale are not reset before pooling.
	/// </summary>
	public override void GC()
	{
		Pool.Instance.GC(PoolType.ROWPRIMARYPROPERTY, this);
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Effect and colours are read first, because OnExecute clears the pieces. Returns true when
	/// the swap is resolved at once, and false for MAGIC and MAGICCOLOR, which run 0.2 s later.
	/// </summary>
	public override bool ActiveExecute(Tile _tile, Tile _tile1)
	{
		PrimaryPropertyEffect effect = _tile1.primaryproperty.effect;
		PropertyColor tileColor = _tile.primaryproperty.color;
		PropertyColor tile1Color = _tile1.primaryproperty.color;
		switch (effect)
		{
		// ROW and COLUMN do the same thing: both pieces are cleared, then a column through _tile
		// in its own colour and a row through _tile in the other piece's colour, making a cross.
		case PrimaryPropertyEffect.ROW:
			_tile.primaryproperty.OnExecute();
			_tile1.primaryproperty.OnExecute();
			_tile.ExecuteProperty(false, true, true);
			_tile1.ExecuteProperty(false, true, true);
			GameplayController.ColumnExecute(_tile, tileColor);
			GameplayController.RowExecute(_tile, tile1Color);
			return true;
		case PrimaryPropertyEffect.COLUMN:
			_tile.primaryproperty.OnExecute();
			_tile1.primaryproperty.OnExecute();
			_tile.ExecuteProperty(false, true, true);
			_tile1.ExecuteProperty(false, true, true);
			GameplayController.ColumnExecute(_tile, tileColor);
			GameplayController.RowExecute(_tile, tile1Color);
			return true;
		case PrimaryPropertyEffect.BOOM:
			ToBoom(_tile, _tile1);
			return true;
		case PrimaryPropertyEffect.MAGIC:
			GameplayController.PauseDropCout();
			LeanTween.delayedCall(0.2f, (global::System.Action)delegate
			{
				GameplayController.ExecuteAllColor(color, MatchResult.MATCH4ROW, _tile, _tile1);
			});
			break;
		case PrimaryPropertyEffect.MAGICCOLOR:
			LeanTween.delayedCall(0.2f, (global::System.Action)delegate
			{
				GameplayController.ChangeAllColor(color, tileColor, MatchResult.MATCH4ROW, _tile1, _tile);
				_tile.ExecuteProperty(false, true);
				GameplayController.PauseDropCout();
			});
			break;
		}
		return false;
	}

	/// <summary>
	/// Clears three rows (y + 1, y, y - 1) and three columns (x + 1, x, x - 1) centred on _tile1,
	/// all in this piece's colour.
	/// </summary>
	private void ToBoom(Tile _tile, Tile _tile1)
	{
		GameplayController.RowExecute(TileController.GetTileAt(_tile1.x, _tile1.y + 1), color);
		GameplayController.RowExecute(_tile1, color);
		GameplayController.RowExecute(TileController.GetTileAt(_tile1.x, _tile1.y - 1), color);
		GameplayController.ColumnExecute(TileController.GetTileAt(_tile1.x + 1, _tile1.y), color);
		GameplayController.ColumnExecute(_tile1, color);
		GameplayController.ColumnExecute(TileController.GetTileAt(_tile1.x - 1, _tile1.y), color);
	}
}
