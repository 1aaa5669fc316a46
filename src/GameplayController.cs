/*
 * Level flow runs in this order: StartScene clears the shared state and builds the board,
 * GameStart begins play, and the move ends in Win or Lose. Each swap or booster use leads into a
 * drop cycle that Update drives through static flags. StartDrop asks for a drop, DropCout counts
 * the pieces still falling, and specialPending holds the drop back while specials wait to be
 * placed. When the count is back at zero, ExecuteListAfterDrop runs once. The static helpers at
 * the end pass their calls on to the TileController, so other code can reach it through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's controller and the gameplay scene: starts the level, turns pointer input into swaps
/// and booster uses, runs the drop cycle, counts goals and score, and ends the level.
/// </summary>
public class GameplayController : Scene
{
	public static GameplayController Instance;

	public const int Width = 9;
	public const int Height = 9;

	/// <summary>
	/// Pieces still falling, given back as they land; Update reads more than zero as a drop in
	/// progress.
	/// </summary>
	public static int DropCout;
	/// <summary>
	/// A request for a drop, which Update takes up and clears once no special is pending.
	/// </summary>
	public static bool StartDrop;
	public static bool AllowCallDrop = true;

	public TileController tilecontroller;
	public Background background;
	public TutorialController tutorialcontroller;

	public LevelInfo levelinfo;
	public int Level = 1;
	public int Steps;
	/// <summary>
	/// Set by a booster use and cleared only by StartScene here.
	/// </summary>
	public bool isUseItemProcess;

	int score;
	// A drop was started and has not been followed by ExecuteListAfterDrop yet.
	bool isDropping;
	bool isPauseDrop;
	// Specials waiting to be placed; the drop waits for them so nothing falls into their tiles.
	int specialPending;
	// When DropCout last changed: a piece cleared before it gave its drop count back never will.
	int lastDropCout;
	/// <summary>
	/// Time.time at the last change of DropCout, used by the one-second check in Update.
	/// </summary>
	float dropCoutTime;
	Tile selectTile;
	Tile swapTile;
	/// <summary>
	/// The selected booster, or null when pointer input means swaps.
	/// </summary>
	BoosterType? booster;

	void Awake()
	{
		Instance = this;
	}

	public static TileController getTileController
	{
		get { return Instance.tilecontroller; }
	}

	public static bool isWin
	{
		get
		{
			// True only when every primary goal is done; a level with no primary goals counts as
			// won.
			foreach (Goal goal in Instance.levelinfo.objective.primary)
			{
				if (!goal.isDone)
					return false;
			}
			return true;
		}
	}

	public static bool isNomoremove()
	{
		// Refreshes the controller's search for possible matches before isMoveAvaiable is read.
		getTileController.GetMatchAvaiable();
		return !getTileController.isMoveAvaiable;
	}

	void Update()
	{
		if (DropCout > 0)
			isDropping = true;
		if (DropCout != lastDropCout)
		{
			lastDropCout = DropCout;
			dropCoutTime = Time.time;
		}
		// A second with the count unchanged and no piece falling: what is left of the count was lost.
		if (DropCout > 0 && Time.time - dropCoutTime > 1f && !tilecontroller.tiles.Exists(t => !t.isNullPrimaryProperty() && t.primaryproperty.isDrop))
			DropCout = 0;
		// Clearing isPauseDrop here means a pause holds back only the end of the drop that is
		// under way.
		if (StartDrop && AllowCallDrop && specialPending == 0)
		{
			StartDrop = false;
			isPauseDrop = false;
			isDropping = true;
			tilecontroller.Drop();
		}
		else if (isDropping && DropCout == 0 && !StartDrop && AllowCallDrop && !isPauseDrop)
		{
			// Runs once per drop: clearing isDropping first stops the next frame from calling
			// ExecuteListAfterDrop again.
			isDropping = false;
			tilecontroller.ExecuteListAfterDrop();
		}
	}

	public static void PauseDropCout()
	{
		// Holds back ExecuteListAfterDrop until the next drop starts and clears this flag.
		Instance.isPauseDrop = true;
	}

	//---------------------------------level
	public override void StartScene()
	{
		base.StartScene();
		// Drops the delayed drop requests and special spawns still queued on this object from the
		// last level; specialPending is reset below to match.
		LeanTween.cancel(gameObject);
		// The drop flags are static and outlive a level, so they are reset here together with the
		// instance state.
		DropCout = 0;
		specialPending = 0;
		StartDrop = false;
		AllowCallDrop = true;
		isDropping = false;
		isPauseDrop = false;
		isUseItemProcess = false;
		selectTile = null;
		swapTile = null;
		booster = null;
		tilecontroller.CancelSuggesttion();
		tilecontroller.MatchCheckTileList.Clear();
		tilecontroller.ClearBoard();

		levelinfo = DataManager.GetInstance().GetLevelById(Level);
		tilecontroller.SetTokenDistribution(levelinfo.board.tokenDistribution);
		tilecontroller.SetTiles(levelinfo);
		tilecontroller.SetPortal(levelinfo.board);
		Vector2 pos = tilecontroller.getboardPosition();
		// Keeps the controller's depth and moves only x and y to the position the board computes.
		tilecontroller.transform.localPosition = new Vector3(pos.x, pos.y, tilecontroller.transform.localPosition.z);

		Steps = levelinfo.objective.limit;
		score = 0;
		UIManager ui = UIManager.GetInstance();
		ui.UpdateNotify(Notify.STEP, Steps);
		ui.UpdateNotify(Notify.SCORE, 0, 0);
		ui.SetDefaultScoreBar();
		ui.ResetStars();
		ui.SetStartTargets(levelinfo.objective.primary);
		background.SetBackground(Level);
		ui.ShowTargetPopup();
	}

	public void GameStart()
	{
		GameManager.SetState(GameState.PLAYING);
		tilecontroller.StartSuggesttion();
		tutorialcontroller.ShowTutorial(Level);
	}

	public void Restart()
	{
		GameManager.instance.SetScene(SceneName.GAMEPLAY);
	}

	public void NextLevel()
	{
		// From level 197 on there is no next level to load, so the map is shown instead.
		if (Level >= 197)
		{
			GoMap();
			return;
		}
		Level++;
		GameManager.SetState(GameState.MOVINGNEXTLEVEL);
		GameManager.instance.SetScene(SceneName.GAMEPLAY);
	}

	public void GoMap()
	{
		GameManager.instance.SetScene(SceneName.SELECTEPISODE);
	}

	public void Win()
	{
		// A win gives at least one star, and stars[0] is not checked; thresholds 1000, 3000, 6000
		// with score 4000 give 2, because 4000 reaches 3000 but not 6000.
		int stars = 1;
		for (int i = 1; i < 3; i++)
		{
			if (score >= levelinfo.objective.stars[i])
				stars = i + 1;
		}
		DataManager.GetInstance().SavePlayerStars(Level, stars);
		DataManager.GetInstance().UnlockLevel(Level + 1);
		UIManager.GetInstance().ShowWinPopup();
	}

	public void Lose()
	{
		UIManager.GetInstance().ShowLosePopup();
	}

	//---------------------------------goals and score
	public static int GoalCheck(PropertyColor color, PrimaryPropertyEffect effect)
	{
		// Stops at the first goal whose GoalCheck returns true, so later goals are not asked; -1
		// means no goal took the piece.
		List<Goal> goals = Instance.levelinfo.objective.primary;
		for (int i = 0; i < goals.Count; i++)
		{
			if (goals[i].GoalCheck(color, effect))
				return i;
		}
		return -1;
	}

	public static void SetScore(int value)
	{
		int old = Instance.score;
		Instance.score += value;
		// The old score goes along with the new one, so the UI gets both values.
		UIManager.GetInstance().UpdateNotify(Notify.SCORE, Instance.score, old);
		int[] stars = Instance.levelinfo.objective.stars;
		// Runs on each score change and sets again the stars already reached: with thresholds
		// 1000, 3000, 6000 and score 3500, stars 1 and 2 are set.
		for (int i = 0; i < stars.Length; i++)
		{
			if (Instance.score >= stars[i])
				UIManager.GetInstance().SetStar(i + 1);
		}
	}

	//---------------------------------input
	public override void BackPress()
	{
		// Back answers false when there is nothing to close; only then does the pause popup open.
		if (!UIManager.GetInstance().Back())
			UIManager.GetInstance().ShowPausePopup();
	}

	public override void OnMouseDown(Vector3 mouseposition)
	{
		selectTile = getTile(mouseposition);
	}

	public override void OnMouse(Vector3 mouseposition, Vector2 delta)
	{
		// Drag swaps are off while a booster is selected or the game is not in PLAYING.
		if (selectTile == null || booster != null || GameManager.GetState() != GameState.PLAYING)
			return;
		Tile t = getTile(mouseposition);
		// Only a side neighbour counts: from (3,4), (4,4) is at distance 1, while the diagonal
		// (4,5) is at 2.
		if (t != null && Mathf.Abs(t.x - selectTile.x) + Mathf.Abs(t.y - selectTile.y) == 1)
		{
			Tile t1 = selectTile;
			// Clearing the selection first keeps one drag to a single swap, even if the pointer
			// moves on.
			selectTile = null;
			Swap(t1, t);
		}
	}

	public override void OnMouseUp(Vector3 mouseposition, MouseState mousestate)
	{
		Tile t = selectTile;
		selectTile = null;
		// Boosters fire only on a click, not a drag, and only on a tile that holds a piece.
		if (booster != null && t != null && !t.isNullPrimaryProperty() && mousestate == MouseState.CLICK && GameManager.GetState() == GameState.PLAYING)
			UseBooster(booster.Value, t);
	}

	private Tile getTile(Vector3 mouseposition)
	{
		Tile ret = null;
		Collider2D collider = Physics2D.OverlapPoint(mouseposition);
		// Only colliders tagged "tile" are taken; anything else under the pointer gives null.
		if (collider != null && collider.CompareTag("tile"))
		{
			ret = collider.GetComponent<Tile>();
		}
		return ret;
	}

	/// <summary>
	/// Both checks read the board before the pieces change places. The matched tiles clear 0.2 s
	/// later (Tile.MatchCheck), so a special made by the swap is placed just after that.
	/// </summary>
	void Swap(Tile t1, Tile t2)
	{
		// An empty tile or a piece that cannot move makes the swap do nothing, and no move is
		// spent.
		if (t1.isNullPrimaryProperty() || t2.isNullPrimaryProperty() || !t1.primaryproperty.isMoveable || !t2.primaryproperty.isMoveable)
			return;
		// The colours are read first because the checks below may clear the pieces.
		PropertyColor c1 = t1.GetPrimaryColor();
		PropertyColor c2 = t2.GetPrimaryColor();
		// Two magic pieces clear the board through ActiveExecute, which still answers false: a move all the same.
		bool magicPair = t1.primaryproperty.effect >= PrimaryPropertyEffect.MAGIC && t2.primaryproperty.effect >= PrimaryPropertyEffect.MAGIC;
		MatchResult r1 = t1.MatchCheck(t2);
		MatchResult r2 = MatchResult.FALSE;
		// A combination fired by the first check may have cleared the pieces already.
		if (!t1.isNullPrimaryProperty() && !t2.isNullPrimaryProperty())
			r2 = t2.MatchCheck(t1);
		if (r1 == MatchResult.FALSE && r2 == MatchResult.FALSE && !magicPair)
		{
			// With no match on either side, both tiles are told to swap back and no move is spent.
			t1.Unswap(t2);
			t2.Unswap(t1);
			return;
		}
		if (!t1.isNullPrimaryProperty() && !t2.isNullPrimaryProperty())
			tilecontroller.SwapTilePrimaryProperty(t1, t2);
		Steps--;
		UIManager.GetInstance().UpdateNotify(Notify.STEP, Steps);
		tilecontroller.ResetTurn();
		CancelSuggesttion();
		GameManager.SetState(GameState.WAITING);
		// The special goes to t2 with c1: after the swap, the piece that came from t1 sits in t2.
		if (r1 > MatchResult.TRUE)
			SpawnSpecialPrimary(r1, t2, c1, 0.25f);
		if (r2 > MatchResult.TRUE)
			SpawnSpecialPrimary(r2, t1, c2, 0.25f);
	}

	//---------------------------------boosters
	public void SelectBooster(BoosterType type)
	{
		booster = type;
		// Forgets a free swap half made with an earlier booster.
		swapTile = null;
	}

	/// <summary>
	/// Free swap takes two taps, the others one. A use costs no move; the board then drops and
	/// settles as after a swap.
	/// </summary>
	void UseBooster(BoosterType type, Tile t)
	{
		// Read before any clearing, because the breakers below remove the piece.
		PropertyColor color = t.GetPrimaryColor();
		switch (type)
		{
			case BoosterType.SWAP_ANYWHERE:
				// Tapping a piece that cannot move returns early; the booster stays selected and
				// no item is used.
				if (!t.primaryproperty.isMoveable)
					return;
				// The first tap, or a second tap on the same tile, only remembers the tile; a
				// different second tile swaps with it, at any distance.
				if (swapTile == null || swapTile == t)
				{
					swapTile = t;
					return;
				}
				tilecontroller.SwapTilePrimaryProperty(swapTile, t);
				// Both moved pieces are queued for the match check that follows the drop.
				MatchCheckTileListAdd((PrimaryProperty)t.primaryproperty);
				MatchCheckTileListAdd((PrimaryProperty)swapTile.primaryproperty);
				break;
			case BoosterType.SINGLE_BLOCK_BREAKER:
				t.ExecuteProperty(true);
				break;
			case BoosterType.COLUMNANDROW_BREAKER:
				RowExecute(t, color);
				ColumnExecute(t, color);
				// The row and the column are cleared from t first, then t's own piece.
				t.ExecuteProperty(true);
				break;
			case BoosterType.COLOR_BREAKER:
				ExecuteAllColor(color, t);
				break;
		}
		booster = null;
		swapTile = null;
		isUseItemProcess = true;
		// BoosterType's numeric value indexes PlayerItems directly.
		StoreManager.Instance.PlayerItems[(int)type]--;
		StoreManager.Instance.UpdatePlayerItems(type);
		CancelSuggesttion();
		GameManager.SetState(GameState.WAITING);
		// Also when nothing was cleared, so the turn still settles; after the swap's 0.2 s move.
		LeanTween.delayedCall(gameObject, 0.2f, () => { StartDrop = true; });
	}

	//---------------------------------specials
	public static void SpawnSpecialPrimary(MatchResult rs, Tile tile, PropertyColor color, float delay)
	{
		// Counted now and released when placed, so Update holds the drop until every pending
		// special is in: two specials from one swap hold it until both are placed.
		Instance.specialPending++;
		LeanTween.delayedCall(Instance.gameObject, delay, () =>
		{
			Instance.specialPending--;
			getTileController.SpawnSpecialPrimaryProperty(tile, color, rs);
		});
	}

	public static void ExecuteAll(Tile tile, Tile tile1)
	{
		// Both magic pieces of the pair schedule this; the second call finds them cleared.
		if (tile.isNullPrimaryProperty() || tile1.isNullPrimaryProperty())
			return;
		EffectController.Instance.GetClearAllEffect().Play(tile, tile1);
	}

	//---------------------------------handed on to the tile controller
	public static void RowExecute(Tile tile, PropertyColor color)
	{
		// Row, column and boom calls skip a null tile; the other calls below pass their arguments
		// on as given.
		if (tile != null)
			getTileController.RowExecute(tile, color);
	}

	public static void ColumnExecute(Tile tile, PropertyColor color)
	{
		if (tile != null)
			getTileController.ColumnExecute(tile, color);
	}

	public static void BoomExecute(Tile tile, PropertyColor color)
	{
		if (tile != null)
			getTileController.BoomExecute(tile, color);
	}

	public static void ExecuteAllColor(PropertyColor color, Tile tilepos)
	{
		getTileController.ExecuteAllColor(color, tilepos);
	}

	public static void ExecuteAllColor(PropertyColor color, MatchResult rs, Tile tile, Tile tilepos)
	{
		getTileController.ExecuteAllColor(color, rs, tile, tilepos);
	}

	public static void ChangeAllColor(PropertyColor color, PropertyColor color1, Tile tile, Tile tilepos)
	{
		getTileController.ChangeAllColor(color, color1, tile, tilepos);
	}

	public static void ChangeAllColor(PropertyColor color, PropertyColor color1, MatchResult rs, Tile tile, Tile tilepos)
	{
		getTileController.ChangeAllColor(color, color1, rs, tile, tilepos);
	}

	public static void ExecuteTileAt(int x, int y, bool nondirect)
	{
		getTileController.ExecuteTileAt(x, y, nondirect);
	}

	public static void ExecuteTile(Tile tile, bool nondirect)
	{
		getTileController.ExecuteTile(tile, nondirect);
	}

	public static void ExeNoRuleNextDoor(Tile tile)
	{
		getTileController.ExeNoRuleNextDoor(tile);
	}

	public static void PortalTile(Tile portalOut, IPrimaryProperty pro)
	{
		getTileController.PortalTile(portalOut, pro);
	}

	public static void AddTurnToStoneList(Tile tile)
	{
		getTileController.AddTurnToStoneList(tile);
	}

	public static List<int> FindspawnerConfigZoneIndex(Tile tile)
	{
		return getTileController.FindspawnerConfigZoneIndex(tile);
	}

	public static void SpawnNormalPrimaryProperty(Tile tile)
	{
		getTileController.SpawnNormalPrimaryProperty(tile);
	}

	public static void SpawnEditorPrimaryProperty(Tile tile, List<int> spawnEditorIndex)
	{
		getTileController.SpawnEditorPrimaryProperty(tile, spawnEditorIndex);
	}

	public static void MatchCheckTileListAdd(PrimaryProperty pro)
	{
		getTileController.MatchCheckTileListAdd(pro);
	}

	public static void DecreaseOnboardSpecialObject(IPrimaryProperty p)
	{
		getTileController.DecreaseOnboardSpecialObject(p);
	}

	public static void CancelSuggesttion()
	{
		getTileController.CancelSuggesttion();
	}
}
