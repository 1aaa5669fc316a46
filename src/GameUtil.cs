using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Board helpers for the match checks, level ids and the drop rules.
/// </summary>
public class GameUtil
{
	// Level ids 2 to 9 (and sugar ids 68 to 75) in order, as PrimaryProperty.SetInfo maps them.
	private static readonly PropertyColor[] plaincolors = { PropertyColor.RED, PropertyColor.ORANGE, PropertyColor.PURPLE, PropertyColor.GREEN, PropertyColor.LIGHTBLUE, PropertyColor.BLUE, PropertyColor.YELLOW, PropertyColor.PINK };

	/// <summary>
	/// Both runs start with the same origin tile: the result is a, then b without that origin.
	/// </summary>
	public static List<Tile> Plus2TileList(List<Tile> a, List<Tile> b)
	{
		List<Tile> result = new List<Tile>(a);
		for (int i = 1; i < b.Count; i++)
		{
			result.Add(b[i]);
		}
		return result;
	}

	/// <summary>
	/// The colour a piece of this level id has once created (plain, sugar and object ids); ANY for others.
	/// </summary>
	public static PropertyColor GetColorbyId(int id)
	{
		if (id >= 2 && id <= 9)
			return plaincolors[id - 2];
		if (id >= 68 && id <= 75)
			return plaincolors[id - 68];
		switch (id)
		{
		case 12: return PropertyColor.OBJECT12_1;
		case 13: return PropertyColor.OBJECT12_2;
		case 14: return PropertyColor.OBJECT12_3;
		case 15: return PropertyColor.OBJECT12_4;
		case 16: return PropertyColor.OBJECT12_5;
		case 17: return PropertyColor.OBJECT17;
		case 18:
		case 88: return PropertyColor.OBJECT18;
		case 45: return PropertyColor.OBJECT45;
		case 46: return PropertyColor.OBJECT46;
		case 50:
		case 78:
		case 79: return PropertyColor.OBJECT50_1;
		case 77: return PropertyColor.OBJECT77;
		case 89: return PropertyColor.OBJECT89_1;
		case 90: return PropertyColor.OBJECT89_2;
		case 91: return PropertyColor.OBJECT89_3;
		case 92: return PropertyColor.OBJECT89_4;
		case 93: return PropertyColor.OBJECT89_5;
		case 94: return PropertyColor.GUMBALL_1;
		case 95: return PropertyColor.GUMBALL_2;
		case 96: return PropertyColor.GUMBALL_3;
		case 97: return PropertyColor.OBJECT97;
		case 106:
		case 116: return PropertyColor.GUMBALL_RESULT;
		case 107: return PropertyColor.OBJECT107;
		case 117: return PropertyColor.OBJECT117;
		case 120: return PropertyColor.OBJECT120;
		case 121: return PropertyColor.OBJECT121;
		}
		return PropertyColor.ANY;
	}

	/// <summary>
	/// The sugar id (68 to 75) of a plain colour; 0, which sets no colour, for any other.
	/// </summary>
	public static int getSugarColorId(PropertyColor color)
	{
		int i = Array.IndexOf(plaincolors, color);
		return i < 0 ? 0 : 68 + i;
	}

	/// <summary>
	/// Level data counts rows from the top, the tiles list from the bottom (see TileController.SetTiles).
	/// </summary>
	public static int convertIndex(int index, int width)
	{
		return (GameplayController.Height - 1 - index / width) * width + index % width;
	}

	/// <summary>
	/// A board tile a piece may fall into now: visible and empty.
	/// </summary>
	public static bool isReadytoDrop(Tile _tile)
	{
		return _tile != null && !_tile.isInvisible && _tile.isNullPrimaryProperty();
	}

	/// <summary>
	/// The tile above a gap cannot feed it: off the board, invisible, or holding a piece that cannot move.
	/// </summary>
	public static bool isDropFirstChangeX(Tile _tile)
	{
		return _tile == null || _tile.isInvisible || (!_tile.isNullPrimaryProperty() && !_tile.primaryproperty.isMoveable);
	}

	/// <summary>
	/// Nothing will come down the tile's own column into it: going up past empty cells reaches the
	/// edge, an invisible cell or a piece that cannot move, not a movable piece, a spawn tile or a portal exit.
	/// </summary>
	public static bool isDropChangeX(Tile _tile)
	{
		Tile t = TileController.GetTileAt(_tile.x, _tile.y + 1);
		while (t != null && !t.isInvisible)
		{
			if (!t.isNullPrimaryProperty())
				return !t.primaryproperty.isMoveable;
			if (t.isSpawnTile || t.PortalIn != null)
				return false;
			t = TileController.GetTileAt(t.x, t.y + 1);
		}
		return true;
	}
}
