using UnityEngine;

public enum PropertyType
{
	OBJECT
}

// The value is the sprite id a piece of that colour shows. The plain colours are their level ids
// (2 to 9); the goal, object and layer colours are kept apart from every sprite id the code names.
public enum PropertyColor
{
	ANY = 0,
	RED = 2,
	ORANGE,
	PURPLE,
	GREEN,
	LIGHTBLUE,
	BLUE,
	YELLOW,
	PINK,
	MAGIC = 200,
	MAGICCOLOR,
	NULLOBJECT,
	OBJECT12_1,
	OBJECT12_2,
	OBJECT12_3,
	OBJECT12_4,
	OBJECT12_5,
	OBJECT17,
	OBJECT18,
	OBJECT45,
	OBJECT46,
	OBJECT50_1,
	OBJECT77,
	OBJECT89_1,
	OBJECT89_2,
	OBJECT89_3,
	OBJECT89_4,
	OBJECT89_5,
	OBJECT97,
	OBJECT107,
	OBJECT117,
	OBJECT120,
	OBJECT121,
	GUMBALL_1,
	GUMBALL_2,
	GUMBALL_3,
	GUMBALL_RESULT,
	OBJECTID7TYPE1,
	BQ_PANEL,
	HONEY,
	OBJ2NDBA,
	OBJ2NDCAB3_1,
	OBJ2NDCAB3_2,
	OBJ2NDCAB3_3,
	OBJ2NDCQ_1,
	OBJ2NDCQ_2,
	OBJ2NDCQ_3,
	OBJ2NDCQ_4,
	OBJ2NDGQ,
	OBJ2NDGQ_1
}

// NONE and NORMAL are the plain piece; the order matters (effect < MAGIC, effect >= MAGIC).
public enum PrimaryPropertyEffect
{
	NONE = 0,
	NORMAL = 0,
	SUGAR,
	ROW,
	COLUMN,
	BOOM,
	MAGIC,
	MAGICCOLOR
}

// Thresholds Tile.MatchAvaiavleOnNextDoor compares effects against: a magic-kind piece, or two
// row, column or boom pieces side by side, can always be swapped.
public enum PropertyEffect
{
	BOMB = (int)PrimaryPropertyEffect.SUGAR,
	ROCKET_LEFT = (int)PrimaryPropertyEffect.MAGIC
}

/// <summary>
/// Base for board content; type says what kind of property it is.
/// </summary>
public class Property : MonoBehaviour
{
	public PropertyType type;
}
