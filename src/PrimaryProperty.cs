/*
 * A pooled board piece that holds its colour, effect and flags, picks its tk2d sprite from a level
 * id, and animates its swaps, falls and clearing. Falling is a loop: Drop tries straight down (or
 * out through a portal), then down-left, then down-right; MoveToNewTile re-parents the piece and
 * tweens it in over 0.13 s, then MoveNext hands on to the new tile's PrimaryPropertyDrop, until no
 * move fits and OnDropComplete ends the fall. GameplayController.DropCout counts pieces in motion:
 * IEMoveToNewTile raises it once per fall, and IEDropCount or OnExecute lowers it. OnExecute plays
 * a goal or explosion effect and returns the piece to the pool through GC.
 */
using System;
using System.Collections;
using UnityEngine;

public class PrimaryProperty : Property, IPrimaryProperty
{
	public PropertyColor _color = PropertyColor.ANY;

	public int _colorId;

	public PrimaryPropertyEffect _effect;

	public int _level = 1;

	public bool _isRule = true;

	public bool _isMoveable = true;

	public bool _isPower = true;

	[SerializeField]
	private float unswapdistance = 0.05f;

	[SerializeField]
	protected tk2dSprite render;

	public bool _isDrop;

	public bool _isThrow;

	public Tile _tileParent;

	private Vector3 des = Vector3.zero;

	private Vector3 scale = Vector3.zero;

	public bool InProcess;

	/// <summary>
	/// Set when a fall begins so a piece moving tile after tile raises DropCout only once;
	/// OnDropComplete clears it.
	/// </summary>
	public bool isStick;

	private LTDescr dropBounce;

	private LTDescr highlight;

	private static global::System.Action pd;

	/// <summary>
	/// Ids 2 to 9 set a plain colour; ids 68 to 75 go through the private overload, which also sets
	/// the SUGAR effect and its own sprite. Any other id leaves the colour as it was. Example: id
	/// 70 gives PURPLE, SUGAR, sprite 64 and colorId 70. Without isReset an earlier effect
	/// survives, so a plain id does not change a special piece's sprite.
	/// </summary>
	public virtual void SetInfo(int id, bool isReset)
	{
		if (isReset)
		{
			Reset();
		}
		// The three flags are set to true on every call, whether or not isReset is set.
		isPower = true;
		isRule = true;
		isMoveable = true;
		switch (id)
		{
		case 2:
			_color = PropertyColor.RED;
			break;
		case 3:
			_color = PropertyColor.ORANGE;
			break;
		case 4:
			_color = PropertyColor.PURPLE;
			break;
		case 5:
			_color = PropertyColor.GREEN;
			break;
		case 6:
			_color = PropertyColor.LIGHTBLUE;
			break;
		case 7:
			_color = PropertyColor.BLUE;
			break;
		case 8:
			_color = PropertyColor.YELLOW;
			break;
		case 9:
			_color = PropertyColor.PINK;
			break;
		case 68:
			SetInfo(PropertyColor.RED, PrimaryPropertyEffect.SUGAR, 59);
			break;
		case 69:
			SetInfo(PropertyColor.ORANGE, PrimaryPropertyEffect.SUGAR, 61);
			break;
		case 70:
			SetInfo(PropertyColor.PURPLE, PrimaryPropertyEffect.SUGAR, 64);
			break;
		case 71:
			SetInfo(PropertyColor.GREEN, PrimaryPropertyEffect.SUGAR, 58);
			break;
		case 72:
			SetInfo(PropertyColor.LIGHTBLUE, PrimaryPropertyEffect.SUGAR, 65);
			break;
		case 73:
			SetInfo(PropertyColor.BLUE, PrimaryPropertyEffect.SUGAR, 60);
			break;
		case 74:
			SetInfo(PropertyColor.YELLOW, PrimaryPropertyEffect.SUGAR, 62);
			break;
		case 75:
			SetInfo(PropertyColor.PINK, PrimaryPropertyEffect.SUGAR, 63);
			break;
		}
		// Only a plain piece takes its sprite from the colour value, e.g. GREEN is 5, so sprite 5.
		if (effect == PrimaryPropertyEffect.NONE)
		{
			render.SetSprite((int)_color);
		}
		// Keeps the raw id, so a sugar id such as 71 is stored as it is, not as the colour value
		// 5.
		colorId = id;
	}

	public void SetSprite(int _id)
	{
		render.SetSprite(_id);
	}

	private void SetInfo(PropertyColor c, PrimaryPropertyEffect e, int sid)
	{
		color = c;
		effect = e;
		render.SetSprite(sid);
	}

	/// <summary>
	/// Reset runs first, so the piece becomes plain (effect NONE) before it takes the colour
	/// sprite.
	/// </summary>
	public virtual void SetInfo(PropertyColor mcolor)
	{
		Reset();
		color = mcolor;
		render.SetSprite((int)mcolor);
	}

	public virtual PropertyColor color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
		}
	}

	public virtual PrimaryPropertyEffect effect
	{
		get
		{
			return _effect;
		}
		set
		{
			_effect = value;
		}
	}

	public bool isRule
	{
		get
		{
			return _isRule;
		}
		set
		{
			_isRule = value;
		}
	}

	public bool isMoveable
	{
		get
		{
			return _isMoveable;
		}
		set
		{
			_isMoveable = value;
		}
	}

	public bool isDrop
	{
		get
		{
			return _isDrop;
		}
		set
		{
			_isDrop = value;
		}
	}

	public Tile TileParent
	{
		get
		{
			return _tileParent;
		}
		set
		{
			_tileParent = value;
		}
	}

	public bool isThrow
	{
		get
		{
			return _isThrow;
		}
		set
		{
			_isThrow = value;
		}
	}

	public int colorId
	{
		get
		{
			return _colorId;
		}
		set
		{
			_colorId = value;
		}
	}

	public int level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;
		}
	}

	public bool isPower
	{
		get
		{
			return _isPower;
		}
		set
		{
			_isPower = value;
		}
	}

	/// <summary>
	/// A swap that cannot go ahead: the piece moves toward the direction and squashes, and the
	/// single ping-pong brings it back. Horizontal moves make it narrow and tall (0.8, 1.1);
	/// vertical moves make it wide and short (1.1, 0.8). The z position is kept.
	/// </summary>
	public void UpSwap(Direction direction)
	{
		Vector3 to = Vector3.zero;
		Vector3 to2 = Vector3.zero;
		switch (direction)
		{
		case Direction.LEFT:
			to = new Vector3(-unswapdistance, 0f, base.transform.localPosition.z);
			to2 = new Vector3(0.8f, 1.1f, 1f);
			break;
		case Direction.RIGHT:
			to = new Vector3(unswapdistance, 0f, base.transform.localPosition.z);
			to2 = new Vector3(0.8f, 1.1f, 1f);
			break;
		case Direction.UP:
			to = new Vector3(0f, unswapdistance, base.transform.localPosition.z);
			to2 = new Vector3(1.1f, 0.8f, 1f);
			break;
		case Direction.DOWN:
			to = new Vector3(0f, -unswapdistance, base.transform.localPosition.z);
			to2 = new Vector3(1.1f, 0.8f, 1f);
			break;
		}
		LeanTween.moveLocal(base.gameObject, to, 0.2f).setLoopPingPong(1);
		LeanTween.scale(base.gameObject, to2, 0.2f).setLoopPingPong(1);
	}

	public virtual bool OnExecute(Tile _tile)
	{
		OnExecute();
		return true;
	}

	/// <summary>
	/// Nothing happens for an unmovable piece. worldPositionStays keeps the piece where it is on
	/// screen, so the tween slides it from the old tile to the centre of the new one.
	/// </summary>
	public void Swap(Tile _tile)
	{
		if (_isMoveable)
		{
			_tile.primaryproperty = this;
			base.transform.SetParent(_tile.transform, worldPositionStays: true);
			// These three colours keep falling once they arrive, through MoveNext with changeat 0.
			if (color == PropertyColor.OBJECT17 || color == PropertyColor.OBJECT45 || color == PropertyColor.OBJECT46)
			{
				LeanTween.moveLocal(base.gameObject, new Vector3(0f, 0f, base.transform.localPosition.z), 0.2f).setOnComplete((global::System.Action)delegate
				{
					MoveNext(_tile, 0);
				});
			}
			else
			{
				LeanTween.moveLocal(base.gameObject, new Vector3(0f, 0f, base.transform.localPosition.z), 0.2f);
			}
		}
	}

	public GameObject getGameObject()
	{
		return base.gameObject;
	}

	public virtual bool ActiveExecute(Tile _tile, Tile _tile1)
	{
		return false;
	}

	/// <summary>
	/// GoalCheck returns an index of zero or more when the piece counts toward a goal, so it flies
	/// to that target using its sprite; otherwise it explodes in place.
	/// </summary>
	public virtual void OnExecute()
	{
		int targetIndex = GameplayController.GoalCheck(color, effect);
		if (targetIndex > -1)
		{
			EffectController.Instance.GetFlyingTargetObject().Play(targetIndex, base.transform.position, render);
		}
		else
		{
			EffectController.Instance.GetFruitExplosive().Play(base.transform.position, color);
		}
		base.gameObject.SetActive(value: false);
		TileParent = null;
		// A piece cleared mid-fall was counted in DropCout and will not reach IEDropCount, so the
		// count is lowered here.
		if (isDrop)
		{
			GameplayController.DropCout--;
		}
		GC();
	}

	/// <summary>
	/// A piece that is not falling but still sits above 0.4 in local y has not yet reached _tile,
	/// so it only finishes moving in, with no root tile to clear. Otherwise the moves are tried in
	/// order (down or portal, down-left, down-right) and the first that succeeds wins.
	/// </summary>
	public virtual void Drop(Tile _tile, int changeAt)
	{
		if (!isDrop && base.transform.localPosition.y > 0.4f)
		{
			MoveToNewTile(null, _tile, changeAt);
		}
		else if (!LetDrop(_tile, _tile.x, _tile.y - 1, changeAt) && !ChangeXDrop(_tile, _tile.x - 1, _tile.y - 1, changeAt) && !ChangeXDrop(_tile, _tile.x + 1, _tile.y - 1, changeAt))
		{
			OnDropComplete();
		}
	}

	/// <summary>
	/// Diagonal move into (x, y). The target must be ready to drop into, and then one of four
	/// conditions on it, the tile above it, the tile above the root, or its row being changeat - 1
	/// must hold. The target's row is passed on as the new changeat.
	/// </summary>
	private bool ChangeXDrop(Tile _tileroot, int x, int y, int changeat)
	{
		Tile tileAt = TileController.GetTileAt(x, y);
		if (GameUtil.isReadytoDrop(tileAt))
		{
			if (GameUtil.isDropFirstChangeX(TileController.GetTileAt(tileAt.x, tileAt.y + 1)))
			{
				MoveToNewTile(_tileroot, tileAt, tileAt.y);
				return true;
			}
			bool notFedFromAbove = GameUtil.isDropChangeX(tileAt);
			if (GameUtil.isDropFirstChangeX(TileController.GetTileAt(_tileroot.x, _tileroot.y + 1)) && notFedFromAbove)
			{
				MoveToNewTile(_tileroot, tileAt, tileAt.y);
				return true;
			}
			if (tileAt.y == changeat - 1 && notFedFromAbove)
			{
				MoveToNewTile(_tileroot, tileAt, tileAt.y);
				return true;
			}
			if (notFedFromAbove && GameUtil.isDropChangeX(_tileroot))
			{
				MoveToNewTile(_tileroot, tileAt, tileAt.y);
				return true;
			}
		}
		return false;
	}

	private bool LetDrop(Tile _tileroot, int x, int y, int changeat)
	{
		Tile tileAt = TileController.GetTileAt(x, y);
		// A visible, empty portal exit takes priority over the tile below, and the piece enters it
		// with changeat 0.
		if (_tileroot.PortalOut != null && !_tileroot.PortalOut.isInvisible && _tileroot.PortalOut.isNullPrimaryProperty())
		{
			GameplayController.PortalTile(_tileroot, _tileroot.primaryproperty);
			MoveToNewTile(_tileroot, _tileroot.PortalOut, 0);
			return true;
		}
		if (GameUtil.isReadytoDrop(tileAt))
		{
			MoveToNewTile(_tileroot, tileAt, changeat);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Ends only a fall that actually started: squash and bounce, then IEDropCount settles the
	/// piece.
	/// </summary>
	private void OnDropComplete()
	{
		if (_isDrop)
		{
			LeanTween.scaleY(base.gameObject, 0.8f, 0.15f).setLoopPingPong(1);
			isStick = false;
			_isDrop = false;
			dropBounce = LeanTween.moveLocalY(base.gameObject, -0.08f, 0.15f).setLoopPingPong(1).setOnComplete((global::System.Action)delegate
			{
			});
			LeanTween.scale(base.gameObject, Vector3.one, 0.05f);
			StartCoroutine(IEDropCount());
		}
	}

	private IEnumerator IEDropCount()
	{
		// 0.31 s outlasts the 0.15 s bounce played out and back (0.30 s) before the position is
		// snapped.
		yield return new WaitForSeconds(0.31f);
		base.transform.localPosition = GameConfig.RootPrimaryPropertyPosition;
		base.gameObject.transform.localScale = Vector3.one;
		GameplayController.DropCout--;
	}

	/// <summary>
	/// Handle of the running move, so a new move can stop the old one before it calls MoveNext as
	/// well.
	/// </summary>
	private Coroutine moveRoutine;

	/// <summary>
	/// With a null root the piece already belongs to _tile and is only tweened into place.
	/// </summary>
	private void MoveToNewTile(Tile _tileroot, Tile _tile, int changat)
	{
		if (_tileroot != null)
		{
			_tileroot.primaryproperty = null;
			_tile.primaryproperty = this;
			base.transform.SetParent(_tile.transform, worldPositionStays: true);
		}
		if (moveRoutine != null)
		{
			StopCoroutine(moveRoutine);
		}
		moveRoutine = StartCoroutine(IEMoveToNewTile(_tileroot, _tile, changat, delegate
		{
			MoveNext(_tile, changat);
		}));
	}

	private IEnumerator IEMoveToNewTile(Tile _tileroot, Tile _tile, int changat, global::System.Action action)
	{
		if (!isStick)
		{
			_isDrop = true;
			isStick = true;
			GameplayController.DropCout++;
			GameplayController.MatchCheckTileListAdd(this);
			LeanTween.scale(base.gameObject, new Vector3(0.9f, 1.1f, 1f), 0.05f);
		}
		// A tile fed by a portal makes the piece jump to the spawn position first, so it slides in
		// from there.
		if (_tile.PortalIn != null)
		{
			base.transform.localPosition = GameConfig.RootSpawnPrimaryPropertyPosition;
		}
		LeanTween.moveLocal(base.gameObject, GameConfig.RootPrimaryPropertyPosition, 0.13f);
		yield return new WaitForSeconds(0.13f);
		action();
	}

	public virtual void MoveNext(Tile _tile, int changeat)
	{
		if (_tile != null)
		{
			_tile.PrimaryPropertyDrop(changeat);
		}
	}

	/// <summary>
	/// Returns FALSE for a piece with no parent tile, such as one already cleared by OnExecute.
	/// </summary>
	public MatchResult DropCompleteMatchCheck()
	{
		if (TileParent != null)
		{
			return TileParent.MatchCheck(false);
		}
		return MatchResult.FALSE;
	}

	public void HighLights()
	{
		// Loops without end; the handle is kept so highlightsCancel can stop it.
		highlight = LeanTween.scale(base.gameObject, base.transform.localScale * 1.1f, 0.15f).setLoopPingPong();
	}

	public void highlightsCancel()
	{
		if (highlight != null)
		{
			LeanTween.cancel(base.gameObject, highlight.id);
		}
		// Setting the scale to one also undoes a ping-pong cancelled halfway.
		base.gameObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Position and scale are reset so a piece taken from the pool again starts at rest.
	/// </summary>
	public virtual void GC()
	{
		base.transform.localPosition = GameConfig.RootPrimaryPropertyPosition;
		base.transform.localScale = Vector3.one;
		Pool.Instance.GC(PoolType.NORMALPRIMARYPROPERTY, this);
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Leaves colour, level, colorId, isPower and TileParent unchanged.
	/// </summary>
	public void Reset()
	{
		type = PropertyType.OBJECT;
		_isMoveable = true;
		_isRule = true;
		_isDrop = false;
		isStick = false;
		_isThrow = false;
		_effect = PrimaryPropertyEffect.NONE;
	}
}
