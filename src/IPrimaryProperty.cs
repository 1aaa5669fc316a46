/*
 * The piece held in a tile: its colour, effect, level, and the flags for moving, dropping and
 * matching. It is set up from a level id or a colour, and has the calls that swap, drop, execute,
 * highlight and pool it.
 */
using UnityEngine;

public interface IPrimaryProperty
{
	Tile TileParent { get; set; }
	PropertyColor color { get; }
	PrimaryPropertyEffect effect { get; }
	bool isRule { get; set; }
	bool isMoveable { get; set; }
	bool isDrop { get; set; }
	bool isThrow { get; }
	bool isPower { get; }
	int colorId { get; }
	int level { get; set; }
	void SetInfo(int id, bool isReset);
	void SetInfo(PropertyColor mcolor);
	bool OnExecute(Tile _tile);
	void OnExecute();
	bool ActiveExecute(Tile _tile, Tile _tile1);
	void Swap(Tile _tile);
	void UpSwap(Direction direction);
	void Drop(Tile _tile, int changeAt);
	void GC();
	GameObject getGameObject();
	void HighLights();
	void highlightsCancel();
	MatchResult DropCompleteMatchCheck();
}
