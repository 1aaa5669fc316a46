/*
 * Models one board cell of a match-three grid, which holds at most one primary piece and a stack
 * of second properties and is configured from a string of two-character level codes.
 * GetNextDoorTiles must link neighbours before any match search, because getcorrectListX and
 * getcorrectListY walk only NextDoorTileX (same row) and NextDoorTileY (same column). A swap calls
 * MatchCheck(Tile) and a settled drop calls MatchCheck(bool). Both collect a row run and a column
 * run that each contain the start tile, classify them through GetMatchResult and its Match*Check
 * helpers, and hand the matched tiles to ProcessList. ExecuteProperty clears pieces and may
 * request a drop, after which TileCallDrop and SpawnCheck move or create pieces.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// FALSE, NONE and UNMATCH are one value (no match); every real match is above it.
public enum MatchResult
{
	FALSE = 0,
	NONE = 0,
	UNMATCH = 0,
	TRUE,
	MATCH4CUBE,
	MATCH4ROW,
	MATCH4COLLUM,
	MATCH5SAME,
	MATCH5OTHER,
	MATCHMORE
}

/// <summary>
/// Returned by getDirection for where another tile lies relative to this one; UP means a larger y.
/// </summary>
public enum Direction
{
	UP,
	DOWN,
	LEFT,
	RIGHT
}

public class Tile : MonoBehaviour
{
	public GameObject Mark;
	public GameObject Render;

	[SerializeField]
	private IPrimaryProperty _primaryproperty;
	[SerializeField]
	private List<ISecondProperty> secondpropertys = new List<ISecondProperty>();

	/// <summary>
	/// Setting a non-null piece also points its TileParent back at this tile; setting null leaves
	/// the old piece's back-reference as it was.
	/// </summary>
	public IPrimaryProperty primaryproperty
	{
		get{
			return _primaryproperty;
		}
		set{
			_primaryproperty = value;
			if(_primaryproperty!=null)
				_primaryproperty.TileParent = this;
		}
	}

	public int x;
	public int y;

	public bool isInvisible;
	/// <summary>
	/// Set while a swap match waits out its 0.2 s delay in MatchCheck(Tile).
	/// </summary>
	public bool isProcessing;

	public bool isSpawnTile;
	public bool ExecNextDoor = false;
	public List<int> SpawnEditorIndex;

	private const string zeroString = "0";
	private const string AW = "Aw";
	private const string AA = "AA";

	/// <summary>
	/// Filled by GetNextDoorTiles: X holds same-row neighbours, Y same-column neighbours.
	/// </summary>
	public List<Tile> NextDoorTileX;
	public List<Tile> NextDoorTileY;
	public Tile PortalIn;
	public Tile PortalOut;
	public bool dropFlag;

	private MatchTypeCheck checker;

	/// <summary>
	/// Resets spawn and portal state; a code string shorter than two characters makes the cell
	/// invisible and shows Mark.
	/// </summary>
	public void setTileActive(string scp)
	{
		isSpawnTile = false;
		SpawnEditorIndex = new List<int>();
		PortalIn = null;
		PortalOut =null;
		if(scp.Length<2)
		{
			SetMark(true);
			isInvisible = true;
		}
		else
		{
			isInvisible = false;
			SetMark(false);
		}
	}

	public void SetTileInfo(string scp)
	{
		bool isAA = false;
		string s;	
		// Number of two-character codes; EA only takes effect when there are exactly three, i.e. a
		// six-character string.
		int blockcount = scp.Length/2;
		if(scp.Length<2)
			return;
		if(scp.Length % 2 == 0)
			for (int i = scp.Length-1; i >= 0 ; i-=2) {
				s = scp.Substring(i-1,2);
				SetTIleInfo(s,ref isAA,blockcount);

			}
		else
		{
			// Odd-length strings are not split into pairs but passed whole.
			SetTileInfoOther(scp);
		}
	}

	/// <summary>
	/// Applies one code. Every code ending in w here marks a spawn tile, as does AE, and most codes
	/// create a second property through TileController with a numeric argument. isAA is shared
	/// across all codes of one string.
	/// </summary>
	private void SetTIleInfo(string scp, ref bool isAA,int blockcount)
	{
		switch (scp) {
		case "Aw":
			isSpawnTile = true;
			if(isAA)
			{
				GameplayController.AddTurnToStoneList(this);
			}
			break;
		case "AA":
			break;
		case "Bw":
			isSpawnTile = true;
			GameplayController.getTileController.CreateBQ2ndProperty(this);
			break;
		// The first AQ only sets isAA; any later AQ in the same string adds the tile to the stone
		// list.
		case "AQ":
			if(!isAA)
				isAA = true;
			else
			{
				if(isAA)
				{
					GameplayController.AddTurnToStoneList(this);
				}
			}
			break;
		case "Ag": // honey panel
			GameplayController.getTileController.CreateHoneyPanel(this, true);
			break;
		case "BQ":
			GameplayController.getTileController.CreateBQ2ndProperty(this);
			break;
		case "AE":
			isSpawnTile = true;
			SpawnEditorIndex = GameplayController.FindspawnerConfigZoneIndex(this);
			break;
		case "BA":
			GameplayController.getTileController.CreateObject2ndBA(this, 1);
			break;
		case "CA":
			// If the board has any hidden or random hidden items, CA builds a BA-type object with
			// argument 2; otherwise it builds a CAB3 object with argument 1.
			if (GameplayController.Instance.levelinfo.board.hiddenItems.Count > 0 || GameplayController.Instance.levelinfo.board.randomHiddenItems.Count > 0)
			{
				GameplayController.getTileController.CreateObject2ndBA(this, 2);
			}
			else
			{
				GameplayController.getTileController.CreateObject2ndCAB3(this,1);
			}
			break;
		case "DA":
			GameplayController.getTileController.CreateObject2ndBA(this, 3);
			break;
		case "gw":
			GameplayController.getTileController.CreateGQ2ndProperty(this, 1);
			isSpawnTile = true;
			break;
		case "gQ":
			GameplayController.getTileController.CreateGQ2ndProperty(this, 1);
			break;
		case "EE":
			GameplayController.getTileController.CreateGQ2ndProperty(this, 2);
			break;
		case "hQ":
			GameplayController.getTileController.CreateBQ2ndProperty(this);
			GameplayController.getTileController.CreateGQ2ndProperty(this, 1);
			break;
		case "Cw":
			isSpawnTile = true;
			GameplayController.getTileController.CreateObject2ndCQ(this, 1);
			break;
		case "Sw":
			isSpawnTile = true;
			GameplayController.getTileController.CreateObject2ndCQ(this, 2);
			break;
		case "Qw":
			isSpawnTile = true;
			GameplayController.getTileController.CreateObject2ndCQ(this, 2);
			break;
		case "CQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 1);
			break;
		case "QQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 2);
			break;
		case "SQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 2);
			break;
		case "Ew":
			isSpawnTile = true;
			GameplayController.getTileController.CreateObject2ndCQ(this, 3);
			break;
		case "EQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 3);
			break;
		case "GQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 3);
			break;
		case "Iw":
			isSpawnTile = true;
			GameplayController.getTileController.CreateObject2ndCQ(this, 4);
			break;
		case "IQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 4);
			break;
		case "KQ":
			GameplayController.getTileController.CreateObject2ndCQ(this, 4);
			break;
		case "EA":
			if(blockcount == 3)
				GameplayController.getTileController.CreateObject2ndCAB3(this, 2);
				break;
		case "IA":
			 GameplayController.getTileController.CreateObject2ndCAB3(this, 3);
			 break;
		}
	}

	private void SetTileInfoOther(string d)
	{
	}

	public void SetMark(bool b)
	{
		Mark.SetActive(b);
	}

	public void SetPosition(int _x , int _y)
	{
		x = _x;
		y = _y;
	}

	/// <summary>
	/// Returns false when the x values or the y values differ by exactly one, and true otherwise.
	/// For example, (2,3) and (3,7) give false, and (2,3) with itself gives true.
	/// </summary>
	static public bool isOutRank(Tile _tile1,Tile _tile2)
	{
		if(Mathf.Abs(_tile1.x-_tile2.x) == 1 || Mathf.Abs(_tile1.y-_tile2.y) == 1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Visit flags for getcorrectListX and getcorrectListY; they are false except during a walk.
	/// </summary>
	private bool isCheckx = false;
	private bool isCheck = false;

	/// <summary>
	/// Checks a swap with _tile. ActiveExecute can accept it outright (TRUE), and equal colours
	/// give FALSE. Otherwise the runs are built as if this tile's colour stood at _tile's cell.
	/// With notexe true it only probes; otherwise a match is cleared after 0.2 s.
	/// </summary>
	public MatchResult MatchCheck(Tile _tile, bool notexe = false)
	{
		correctlist.Clear();
		if (!primaryproperty.isRule)
			return MatchResult.FALSE;

		if(primaryproperty.ActiveExecute(this, _tile))
			return MatchResult.TRUE;

		if(_tile.GetPrimaryColor() == primaryproperty.color)
			return MatchResult.FALSE;

		// The walk starts at _tile but uses this tile's colour. This tile's own visit flag is set
		// during the walk, so its cell, a neighbour of _tile, is skipped and not counted.
		listX = getcorrectListX(GetPrimaryColor(),_tile);
		listY = getcorrectListY(GetPrimaryColor(),_tile);

		MatchResult d = MatchResult.FALSE;
		d = GetMatchResult(listX, listY, ref correctlist);

		if (!notexe && d != MatchResult.FALSE)
		{
			isProcessing = true;
			// Unless the last matched tile holds a power piece, any special result is reduced to
			// plain TRUE.
			if (!correctlist[correctlist.Count - 1].primaryproperty.isPower)
				d = MatchResult.TRUE;

			LeanTween.delayedCall(0.2f, () =>
			{
				ProcessList();
				isProcessing = false;
			});
		}

		return d;
	}

	public bool waitproperty;
	[SerializeField]
	List<Tile> listX = new List<Tile>();
	[SerializeField]
	List<Tile> listY = new List<Tile>();
	[SerializeField]
	List<Tile> listMaxX = new List<Tile>();
	[SerializeField]
	List<Tile> listMaxY = new List<Tile>();
	/// <summary>
	/// Checks for a match around this tile after pieces settle and marks its piece as no longer
	/// dropping. Each tile in this tile's row and column runs recomputes its own runs, and the pair
	/// with the largest total is classified and, unless notexe, cleared at once.
	/// </summary>
	public MatchResult MatchCheck(bool notexe)
	{
		if (primaryproperty!=null)
		{
			primaryproperty.isDrop = false;
			if(!primaryproperty.isRule) return MatchResult.FALSE;
		}
		else
			return MatchResult.FALSE;
		
		listMaxX.Clear();
		listMaxY.Clear();

		// listMaxX and listMaxY start as references to this tile's own lists, not copies.
		int count = getListXY();
		listMaxX = listX;
		listMaxY = listY;
		
		correctlist = GameUtil.Plus2TileList(listX,listY);
		for (int i = 1; i < correctlist.Count; i++)
		{
			// count keeps the largest so far, so the run member with the largest cross wins.
			if(correctlist[i].getListXY() > count)
			{
				listMaxX = correctlist[i].listX;
				listMaxY = correctlist[i].listY;
				count = listMaxX.Count + listMaxY.Count;
			}
		}
		MatchResult t = MatchResult.FALSE;

		correctlist.Clear();
		t = GetMatchResult(listMaxX,listMaxY,ref correctlist);

		if (t != MatchResult.FALSE && !notexe)
		{
			// As in the swap check, a special survives only with a power piece on the last matched
			// tile; only then is a special spawned at correctlist[0] and 250 points added.
			if (!correctlist[correctlist.Count - 1].primaryproperty.isPower)
				t = MatchResult.TRUE;
			
			if (t != MatchResult.TRUE)
			{
				GameplayController.SpawnSpecialPrimary(t, correctlist[0], correctlist[0].GetPrimaryColor(), 0f);
				GameplayController.SetScore(250);
			}
				ProcessList();
				isProcessing = false;
		}

		return t;
	}
	
	private MatchResult GetMatchResult(List<Tile> listx, List<Tile> listy, ref List<Tile> correct)
	{
		// Both lists include the start tile, so the total counts it twice. A row of three alone
		// gives 3 + 1 = 4, and a 2x2 corner gives 2 + 2 = 4; totals below 4 give FALSE.
		if (listx.Count + listy.Count >= 4)
		{
			switch (listx.Count + listy.Count)
			{
				case 4: checker = Match3Check; break;
				case 5: checker = Match4Check; break;
				case 6: checker = Match5Check; break;
				default: checker = MatchMoreCheck; break;
			}
			return checker(listx, listy, ref correct);
		}
		return MatchResult.FALSE;
	}

	/// <summary>
	/// Refills this tile's own listX and listY from itself and returns their total, with the start
	/// tile counted twice.
	/// </summary>
	public int getListXY()
	{
		listX.Clear();
		listY.Clear();
		listX.AddRange(getcorrectListX(GetPrimaryColor(),this));
		listY.AddRange(getcorrectListY(GetPrimaryColor(),this));
		return  listX.Count + listY.Count;
	}

	/// <summary>
	/// Compares x first: any x difference decides LEFT or RIGHT. With equal x, a larger y is UP,
	/// and anything else, including the same cell, is DOWN.
	/// </summary>
	Direction getDirection(Tile _tile)
	{
		if(_tile.x - x > 0)
			return Direction.RIGHT;
		else if(_tile.x - x < 0)
			return Direction.LEFT;
		else if(_tile.y - y > 0)
			return Direction.UP;
		return Direction.DOWN;
	}

	public bool isNullPrimaryProperty()
	{
		if (primaryproperty != null)
			return false;
		return true;
	}

	public void Unswap(Tile _tile)
	{
		primaryproperty.UpSwap(getDirection(_tile));
	}

	/// <summary>
	/// Links only the tile at x-1 and the one at y+1, and adds the reverse link on each, so running
	/// it over every tile links each adjacent pair both ways. Because it clears this tile's lists
	/// first, it must run on a tile before it runs on the tiles at (x+1, y) and (x, y-1), whose
	/// calls add links here.
	/// </summary>
	public void GetNextDoorTiles()
	{
		NextDoorTileX.Clear ();
		NextDoorTileY.Clear ();

		Tile newtile = TileController.GetTileAt(x-1,y);
		if (newtile != null) {
			AddNextDoorTileX(newtile);
			newtile.AddNextDoorTileX(this);
		}
		newtile = null;

		newtile = TileController.GetTileAt(x,y+1);
		if (newtile != null) {
			AddNextDoorTileY(newtile);
			newtile.AddNextDoorTileY(this);
		}
	}

	public void AddNextDoorTileX(Tile _tile)
	{
		NextDoorTileX.Add (_tile);
	}

	public void AddNextDoorTileY(Tile _tile)
	{
		NextDoorTileY.Add (_tile);
	}

	/// <summary>
	/// Flood-fills same-coloured, rule-bound pieces along the X neighbour links. The isCheckx flags
	/// mark tiles visited during the recursion; each is cleared on return. ANY (an empty cell)
	/// returns only the start tile.
	/// </summary>
	public List<Tile> getcorrectListX(PropertyColor _color, Tile _tile)
	{
		List<Tile> l = new List<Tile>();
		
		if(!isCheckx)
		{
			isCheckx = true;
			l.Add(_tile);
			if(_color == PropertyColor.ANY)
			{
				isCheckx = false;
				return l;
			}
			
			for(int i=0; i<_tile.NextDoorTileX.Count; i++ )
			{
				if(!_tile.NextDoorTileX[i].isCheckx && 
						!_tile.NextDoorTileX[i].isNullPrimaryProperty() && 
						_tile.NextDoorTileX[i].GetPrimaryColor() == _color && 
						_tile.NextDoorTileX[i].primaryproperty.isRule
				   ){
					l.AddRange(_tile.NextDoorTileX[i].getcorrectListX(_color,_tile.NextDoorTileX[i]));
				}
			}
		}
		isCheckx = false;
		return l;
	}

	/// <summary>
	/// Same walk as getcorrectListX over NextDoorTileY, using the isCheck flag. On a normal call
	/// index 0 is the start tile and index 1, when present, is adjacent to it.
	/// </summary>
	public List<Tile> getcorrectListY(PropertyColor _color, Tile _tile)
	{
		List<Tile> l = new List<Tile>();
		
		if(!isCheck)
		{
			isCheck = true;
			l.Add(_tile);
			if(_color == PropertyColor.ANY)
			{
				isCheck = false;
				return l;
			}
			
			for(int i=0; i<_tile.NextDoorTileY.Count; i++ )
			{
				if(!_tile.NextDoorTileY[i].isCheck && 
						!_tile.NextDoorTileY[i].isNullPrimaryProperty() && 
						_tile.NextDoorTileY[i].GetPrimaryColor() == _color && 
						_tile.NextDoorTileY[i].primaryproperty.isRule
				   ){
					l.AddRange(_tile.NextDoorTileY[i].getcorrectListY(_color,_tile.NextDoorTileY[i]));
				}
			}
		}
		isCheck = false;
		return l;
	}

	/// <summary>
	/// An empty cell reports ANY, which the walks treat as a run of just the start tile.
	/// </summary>
	public PropertyColor GetPrimaryColor()
	{
		if (primaryproperty != null)
			return primaryproperty.color;
		return PropertyColor.ANY;
	}

	public void ExecuteProperty(bool nondirect, bool isDropCall = true)
	{
		ExecuteProperty(nondirect, false, isDropCall);
	}
	public Action AfferExecuteProperty;
	/// <summary>
	/// Resolves a hit on this tile. An on-top second property absorbs it alone. Otherwise the
	/// primary piece executes, and if it was rule-bound the top second property beneath is hit too.
	/// isthrow counts as success without calling OnExecute, and nondirect skips ExeNoRuleNextDoor.
	/// </summary>
	public void ExecuteProperty(bool nondirect, bool isthrow, bool isDropCall)
	{
		IPrimaryProperty d = primaryproperty;

		if (secondpropertys.Count > 0 && secondpropertys[secondpropertys.Count - 1].OnTop)
		{
			Exe2ndProperty();
		}
		else if(d != null)
		{
			if (secondpropertys.Count == 0 || secondpropertys[secondpropertys.Count - 1].OnTop == false)
			{
				bool rule = d.isRule;

				// The tile is empty while OnExecute runs; if the piece refuses, it is put back.
				primaryproperty = null;
				if (isthrow || d.OnExecute(this))
				{
					GameplayController.SetScore(50);
					if(isDropCall && GameplayController.AllowCallDrop)
					{	
						GameplayController.StartDrop = true;
					}
					if (d.isRule && !nondirect)
						GameplayController.ExeNoRuleNextDoor(this);
				}
				else 
				{
					primaryproperty = d;
				}

				if(rule)
				{
					Exe2ndProperty();
				}
			}
		}

		// A one-shot callback that runs at the end of every call and is then cleared.
		if (AfferExecuteProperty != null)
		{
			AfferExecuteProperty();
			AfferExecuteProperty = null;
		}
	}

	/// <summary>
	/// Second properties form a stack: only the last one is hit, and it is removed only when its
	/// OnExecute returns true.
	/// </summary>
	void Exe2ndProperty()
	{
		if (secondpropertys.Count > 0)
		{
			if (secondpropertys [secondpropertys.Count - 1].OnExecute(this))
			{
				secondpropertys.RemoveAt (secondpropertys.Count - 1);
			}
		}
	}

	private delegate MatchResult MatchTypeCheck(List<Tile> listx, List<Tile> listy, ref List<Tile> correct);

	/// <summary>
	/// For a total of 4, a run of three either way gives TRUE. With two in a line each way, a
	/// same-coloured fourth square corner from GetCube gives MATCH4CUBE with all four tiles.
	/// </summary>
	private MatchResult Match3Check(List<Tile> listx, List<Tile> listy, ref List<Tile> correct)
	{
		if (listx.Count == 3 || listy.Count == 3)
		{
			correct = GameUtil.Plus2TileList(listx, listy);
			return MatchResult.TRUE;
		}
		if (listx.Count == 2 || listy.Count == 2)
		{
			Tile tile = GetCube(listx,listy);
			if(tile != null)
			{
				correct = GameUtil.Plus2TileList(listx,listy);
				correct.Add(tile);
				return MatchResult.MATCH4CUBE;
			}
		}
		return MatchResult.FALSE;
	}

	/// <summary>
	/// For a total of 5, four in the X list gives MATCH4COLLUM and four in the Y list gives
	/// MATCH4ROW. For 3 + 2 the longer list becomes listx, and reverse keeps the X-side tile first
	/// for GetCube. Any square corners found with listy[1], plus listy[1] itself, give MATCH4CUBE;
	/// with none, the run of three gives TRUE.
	/// </summary>
	private MatchResult Match4Check(List<Tile> listx, List<Tile> listy, ref List<Tile> correct)
	{
		if (listx.Count == 4)
		{
			correct = GameUtil.Plus2TileList(listx, listy);
			return MatchResult.MATCH4COLLUM;
		}
		if (listy.Count == 4)
		{
			correct = GameUtil.Plus2TileList(listx, listy);
			return MatchResult.MATCH4ROW;
		}
		if (listx.Count == 3 || listy.Count == 3)
		{
			bool reverse = false;
			if(listx.Count < listy.Count)
			{
				List<Tile> temp = listx;
				listx = listy;
				listy = temp;
				reverse = true;
			}
			correct.AddRange(listx);
			correct.AddRange(GetListCube(listx ,listy[1],reverse));
			if(correct.Count > listx.Count)
			{
				correct.Add(listy[1]);
				return MatchResult.MATCH4CUBE;
			}
			return MatchResult.TRUE;
		}

		return MatchResult.FALSE;
	}

	private MatchResult Match5Check(List<Tile> listx, List<Tile> listy, ref List<Tile> correct)
	{
		// This holds only when the other list is just the start tile, so a straight five (5 + 1)
		// gives MATCH5SAME.
		if (listx.Count == listx.Count + listy.Count - 1 || listy.Count == listx.Count + listy.Count - 1)
		{
			correct = GameUtil.Plus2TileList(listx, listy);
			return MatchResult.MATCH5SAME;
		}
		// 4 + 2 shapes try squares with the short list's second tile. If none is found, that tile
		// is removed from the passed list and the 4 + 1 remainder is rechecked by Match4Check.
		if (listx.Count == 2 || listy.Count == 2)
		{
			if (listy.Count == 2)
			{
				correct.AddRange (listx);
				correct.AddRange (GetListCube (listx, listy [1]));
				if (correct.Count > listx.Count)
				{
					correct.Add (listy [1]);
					return MatchResult.MATCH5OTHER;
				}
				listy.RemoveAt(1);
				return Match4Check(listx, listy, ref correct);
			}
			correct.AddRange(listy);
			correct.AddRange(GetListCube(listy,listx[1],true));
			if (correct.Count > listy.Count)
			{
				correct.Add (listx [1]);
				return MatchResult.MATCH5OTHER;
			}
			listx.RemoveAt(1);
			return Match4Check(listx, listy, ref correct);
		}
		else
		{
			// 3 + 3, an L or T shape, always gives MATCH5OTHER, with any square corners appended
			// after both runs.
			var l1 = GetListCube(listx, listy[1]);
			var l2 = GetListCube(listy,listx[1],true);
			correct.AddRange(GameUtil.Plus2TileList(listx,listy));
			correct.AddRange(l1);
			correct.AddRange(l2);
			return MatchResult.MATCH5OTHER;
		}
	}

	/// <summary>
	/// For a total of 7 or more, shapes with a two-tile side behave as in Match5Check but fall back
	/// to it; other shapes always give MATCHMORE.
	/// </summary>
	private MatchResult MatchMoreCheck(List<Tile> listx, List<Tile> listy, ref List<Tile> correct)
	{
		if (listx.Count == 2 || listy.Count == 2)
		{
			if (listy.Count == 2)
			{
				correct.AddRange (listx);
				correct.AddRange (GetListCube (listx, listy [1]));
				if (correct.Count > listx.Count)
				{
					correct.Add (listy [1]);
					return MatchResult.MATCHMORE;
				}
				listy.RemoveAt(1);
				return Match5Check(listx, listy, ref correct);
			}
			correct.AddRange(listy);
			correct.AddRange(GetListCube(listy,listx[1],true));
			if (correct.Count > listy.Count)
			{
				correct.Add (listx [1]);
				return MatchResult.MATCHMORE;
			}
			listx.RemoveAt(1);
			return Match5Check(listx, listy, ref correct);
		}
		// Math.Min picks index 1, or the start tile when the other list holds only it; a row of
		// six (6 + 1) pairs against the start tile.
		var l1 = GetListCube(listx, listy[Math.Min(1, listy.Count - 1)]);
		var l2 = GetListCube(listy,listx[Math.Min(1, listx.Count - 1)],true);
		correct.AddRange(GameUtil.Plus2TileList(listx,listy));
		correct.AddRange(l1);
		correct.AddRange(l2);
		return MatchResult.MATCHMORE;
	}

	private Tile GetCube(List<Tile> listx, List<Tile> listy)
	{
		return GetCube(listx[1], listy[1]);
	}

	/// <summary>
	/// Only tiles with equal x and y offsets qualify. The corner checked is at (tilex.x, tiley.y)
	/// and must hold a piece of tilex's colour; for (3,4) and (2,5) that corner is (3,5).
	/// </summary>
	private Tile GetCube(Tile tilex, Tile tiley)
	{
		var xx = Mathf.Abs(tilex.x-tiley.x);
		var yy = Mathf.Abs(tilex.y-tiley.y);
		if (xx-yy != 0)
			return null;
		Tile t = TileController.GetTileAt(tilex.x, tiley.y);
		if((t != null) && !t.isNullPrimaryProperty() && t.GetPrimaryColor() == tilex.GetPrimaryColor())
		{
			return t;
		}
		return null;
	}

	/// <summary>
	/// Pairs each list tile after the start with tile; reverse puts tile first so GetCube still
	/// receives the X-side tile first.
	/// </summary>
	private List<Tile> GetListCube(List<Tile> list, Tile tile,bool reverse = false)
	{
		List<Tile> cubeList = new List<Tile>();

		for (int i = 1; i < list.Count; i++)
		{
			Tile newTile;
			if(!reverse)
				newTile = GetCube(list[i],tile);
			else
				newTile = GetCube(tile,list[i]);
			if (newTile!=null)
			{
				cubeList.Add(newTile);
			}
		}

		return cubeList;
	}

	public int CorrectListCount
	{
		get { return correctlist.Count; }
	}

	[SerializeField]
	private List<Tile> correctlist = new List<Tile>();

	/// <summary>
	/// Plays the clear sound once, then passes each matched tile to GameplayController.ExecuteTile
	/// in list order.
	/// </summary>
	public void ProcessList()
	{
		AudioController.PlaySFX("clear_combo1");
		for (int i = 0; i < correctlist.Count; i++)
			GameplayController.ExecuteTile(correctlist[i], false);
	}

	public void PrimaryPropertyDrop(int changeAt = 0)
	{
		if(primaryproperty !=null && primaryproperty.isMoveable)
			primaryproperty.Drop(this, changeAt);
		SpawnCheck();
	}
	
	public void TileCallDrop()
	{
		ExecNextDoor = false;
		// Spawn tiles go through PrimaryPropertyDrop even when empty, so SpawnCheck can create a
		// piece there.
		if( (!isInvisible && !isNullPrimaryProperty() && primaryproperty.isMoveable && !primaryproperty.isDrop) || isSpawnTile)
			PrimaryPropertyDrop();
	}

	public void SpawnCheck()
	{
		// Only a visible, empty spawn tile spawns; editor indices set by an AE code choose a
		// configured piece instead of a normal one.
		if (isSpawnTile && primaryproperty == null && !isInvisible)
		{
			if(SpawnEditorIndex.Count == 0)
				GameplayController.SpawnNormalPrimaryProperty(this);
			else
				GameplayController.SpawnEditorPrimaryProperty(this,SpawnEditorIndex);
		}
	}
	
	/// <summary>
	/// Finds a neighbour whose swap with this tile would act, checking row neighbours before column
	/// ones; returns null for an empty tile or when none qualifies.
	/// </summary>
	public Tile MatchAvaiavleOnNextDoor()
	{
		Tile _t = null;
		if (isNullPrimaryProperty()) return _t;
		_t = MatchAvaiavleOnNextDoor(NextDoorTileX);
		if(_t == null)
			_t = MatchAvaiavleOnNextDoor(NextDoorTileY);
		return _t;
	}

	private Tile MatchAvaiavleOnNextDoor(List<Tile> list)
	{
		for(int i=0;i<list.Count;i++)
		{
			if (list[i].isNullPrimaryProperty() || !list[i].primaryproperty.isMoveable) continue;
			// Effect tests compare enum positions: a piece at or past ROCKET_LEFT on either side,
			// or one past BOMB paired with one at or past BOMB, qualifies without a colour match.
			if((int)primaryproperty.effect >= (int) PropertyEffect.ROCKET_LEFT || (int)list[i].primaryproperty.effect >= (int) PropertyEffect.ROCKET_LEFT)
			{
				return list[i];
			}
			if((int)primaryproperty.effect > (int)PropertyEffect.BOMB && (int)list[i].primaryproperty.effect >= (int)PropertyEffect.BOMB)
			{
				return list[i];
			}
			// Even as a probe, MatchCheck overwrites correctlist and this tile's listX and listY.
			if(primaryproperty.isMoveable && list[i].primaryproperty.isMoveable && MatchCheck(list[i],true) != MatchResult.FALSE)
			{
				return list[i];
			}
		}
		return null;
	}

	public void ResetTile()
	{
		// GC runs on the piece before the reference is dropped; SpawnEditorIndex is cleared in
		// place.
		primaryproperty.GC();
		isInvisible = false;
		primaryproperty = null;
		PortalOut = null;
		PortalIn = null;
		SpawnEditorIndex.Clear();
	}

	/// <summary>
	/// Added properties go on top of the stack and are hit first by Exe2ndProperty.
	/// </summary>
	public void AddSecondProperyty(ISecondProperty p)
	{
		p.Parent = this;
		secondpropertys.Add(p);
	}
	
	public void InsertSecondProperty(int index,ISecondProperty i)
	{
		i.Parent = this;
		secondpropertys.Insert(index,i);
	}
	
	public void RemoveSecondProperty(ISecondProperty i)
	{
		secondpropertys.Remove(i);
	}
	
	public void RemoveSecondProperty(int i)
	{
		secondpropertys.RemoveAt(i);
	}
	
	public ISecondProperty getSecondPropertyAt(int i)
	{
		if(secondpropertys.Count <= i)
			return null;
		return this.secondpropertys[i];
	}
	
	public int SecondPropertyCount
	{
		get { return secondpropertys.Count;}
	}

	public void GC2ndProperty()
	{
		foreach (var item in secondpropertys) 
		{
			// BA-type objects, identified by the OBJ2NDBA colour, drop their hidden items before
			// GC; the stack is emptied after the loop.
			if(item.color==PropertyColor.OBJ2NDBA)
			{
				var temp = ((Object2ndBA)item);
				temp.ClearHiden();
				temp.hidenItems = null;
			}
			item.GC();
		}
		secondpropertys.Clear();
	}
}
