/*
 * Tests that build small boards as level text, open them through Play, drive them with scripted
 * swipes, waits, presses and keys, then check tiles, goals, step counts and game state. The rest
 * call LevelParse, Goal, DataManager, the store and the popup stack directly. Each Play is created
 * with using, so it is disposed when its test ends. The game state and GameplayController.DropCout
 * are read statically rather than through Play.
 */
using UnityEngine;
using Xunit;

// The rules that play rests on: match shapes, specials and their combinations, falling, goals, saved progress, the store, popups.
public class RuleTests
{
	/// <summary>
	/// Turns flat x,y pairs into yellow cells, so Yellow(3, 4, 5, 4) gives (3,4,'Y') and (5,4,'Y');
	/// integer division drops an odd trailing value.
	/// </summary>
	static (int, int, char)[] Yellow(params int[] xy)
	{
		var cells = new (int, int, char)[xy.Length / 2];
		for (int i = 0; i < cells.Length; i++) cells[i] = (xy[2 * i], xy[2 * i + 1], 'Y');
		return cells;
	}

	/// <summary>
	/// Each row gives its cells as x,y pairs, and the first pair is the tile checked. A 2x2 square
	/// is expected to give MATCH4CUBE with no special piece, and an L or T shape of five to give
	/// MATCH5OTHER with BOOM. A straight run of six is expected to give MATCHMORE with MAGICCOLOR.
	/// </summary>
	[Theory]
	[InlineData(MatchResult.TRUE, PrimaryPropertyEffect.NONE, new[] { 2, 4, 3, 4, 4, 4 })]
	[InlineData(MatchResult.MATCH4COLLUM, PrimaryPropertyEffect.COLUMN, new[] { 2, 4, 3, 4, 4, 4, 5, 4 })]
	[InlineData(MatchResult.MATCH4ROW, PrimaryPropertyEffect.ROW, new[] { 4, 2, 4, 3, 4, 4, 4, 5 })]
	[InlineData(MatchResult.MATCH4CUBE, PrimaryPropertyEffect.NONE, new[] { 3, 3, 4, 3, 3, 4, 4, 4 })]
	[InlineData(MatchResult.MATCH5OTHER, PrimaryPropertyEffect.BOOM, new[] { 2, 4, 3, 4, 4, 4, 4, 5, 4, 6 })]
	[InlineData(MatchResult.MATCH5OTHER, PrimaryPropertyEffect.BOOM, new[] { 2, 6, 3, 6, 4, 6, 3, 5, 3, 4 })]
	[InlineData(MatchResult.MATCH5SAME, PrimaryPropertyEffect.MAGIC, new[] { 2, 4, 3, 4, 4, 4, 5, 4, 6, 4 })]
	[InlineData(MatchResult.MATCHMORE, PrimaryPropertyEffect.MAGICCOLOR, new[] { 1, 4, 2, 4, 3, 4, 4, 4, 5, 4, 6, 4 })]
	public void Each_match_shape_gives_its_result_and_special(MatchResult expected, PrimaryPropertyEffect special, int[] cells)
	{
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board(Yellow(cells))));
		p.Open(1);
		Tile first = p.G.Cell(cells[0], cells[1]);
		// The result of the call with true is the one compared; the call with false follows, and
		// the board is then given 0.1 s before specials are counted.
		Assert.Equal(expected, first.MatchCheck(true));
		first.MatchCheck(false);
		p.Do("wait 0.1");
		// Counts every tile on the board whose piece has an effect, so a stray special anywhere
		// makes the count fail.
		var made = p.G.Tiles.tiles.Where(t => !t.isNullPrimaryProperty() && t.primaryproperty.effect != PrimaryPropertyEffect.NONE).ToList();
		Assert.Equal(special == PrimaryPropertyEffect.NONE ? 0 : 1, made.Count);
		if (made.Count == 1) {
			Assert.Equal(special, made[0].primaryproperty.effect);
			// The special must land on one of the matched cells, not elsewhere on the board.
			Assert.Contains(made[0], cells.Chunk(2).Select(c => p.G.Cell(c[0], c[1])));
		}
	}

	// Two specials side by side on (4,4) and (5,4), swapped: every plain piece cleared counts toward an ANY goal.
	[Theory]
	[InlineData(MatchResult.MATCH4ROW, MatchResult.MATCH4ROW, 14)]
	[InlineData(MatchResult.MATCH4ROW, MatchResult.MATCH4COLLUM, 14)]
	[InlineData(MatchResult.MATCH4COLLUM, MatchResult.MATCH5OTHER, 14)]
	[InlineData(MatchResult.MATCH5OTHER, MatchResult.MATCH5OTHER, 14)]
	[InlineData(MatchResult.MATCH5SAME, MatchResult.MATCH4ROW, 14)]
	[InlineData(MatchResult.MATCH5SAME, MatchResult.MATCH5OTHER, 14)]
	[InlineData(MatchResult.MATCH5SAME, MatchResult.MATCH5SAME, 14)]
	[InlineData(MatchResult.MATCHMORE, MatchResult.MATCH4ROW, 14)]
	public void Two_specials_swapped_fire_their_combination(MatchResult a, MatchResult b, int cleared)
	{
		// No cells are given, so only the two placed specials are fixed, and the ANY goal of 500
		// counts every plain piece they clear.
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board(), "{\"color\":\"ANY\",\"value\":500}"));
		p.Open(1);
		p.G.Tiles.SpawnSpecialPrimaryProperty(p.G.Cell(4, 4), PropertyColor.RED, a);
		p.G.Tiles.SpawnSpecialPrimaryProperty(p.G.Cell(5, 4), PropertyColor.RED, b);
		p.Do("wait 1", "swipe 4 4 5 4");
		// Straight after the swipe the game must be resolving, not taking input.
		Assert.Equal(GameState.WAITING, GameManager.GetState());
		p.Do("wait 10");
		// The goal counts down, so 500 minus reached is the number of pieces counted; the message
		// reports it when fewer than 14 were cleared.
		Assert.True(500 - p.Goal(0).reached >= cleared, "cleared " + (500 - p.Goal(0).reached));
		// A combination uses one move like any swap, leaving Steps at 19 in every row.
		Assert.Equal(19, p.G.Gameplay.Steps);
	}

	// A new magic piece's after-drop check leaves its cell free for the next run of three through it.
	[Fact]
	public void A_cell_checked_under_a_magic_piece_still_matches_the_next_run()
	{
		// Yellows sit at (3,4), (5,4) and (4,5), around the cell that gets the magic piece.
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board(Yellow(3, 4, 5, 4, 4, 5))));
		p.Open(1);
		p.G.Tiles.SpawnSpecialPrimaryProperty(p.G.Cell(4, 4), PropertyColor.RED, MatchResult.MATCH5SAME);
		p.G.Tiles.ExecuteListAfterDrop();
		// The swap brings the yellow from (4,5) into (4,4), between the yellows at (3,4) and
		// (5,4), which makes a plain run of three.
		p.G.Tiles.SwapTilePrimaryProperty(p.G.Cell(4, 4), p.G.Cell(4, 5));
		Assert.Equal(MatchResult.TRUE, p.G.Cell(4, 4).MatchCheck(true));
	}

	/// <summary>
	/// Checks every visible tile holds a piece once falling ends; invisible tiles may stay empty.
	/// </summary>
	static void AssertFilled(Play p)
	{
		foreach (Tile t in p.G.Tiles.tiles)
			Assert.True(t.isInvisible || !t.isNullPrimaryProperty(), "empty " + t.x + "," + t.y);
	}

	// Row y=4 is invisible; portals lead from each cell of y=5 to the cell of y=3 below the gap.
	static readonly string Portals = ",\"portals\":[" + string.Join(",", Enumerable.Range(0, 9).Select(x => "{\"in\":" + (27 + x) + ",\"out\":" + (45 + x) + "}")) + "]";

	[Fact]
	public void Falling_pieces_slide_diagonally_under_a_gap_and_pass_through_portals()
	{
		// (4,6) is invisible, so the cleared (4,5) can only be fed from the side.
		string[] rows = Play.Board((3, 5, 'Y'), (5, 5, 'Y'), (4, 4, 'Y'), (4, 6, '#'));
		using (var p = new Play(level: 1, levelText: Play.Level(rows))) {
			p.Open(1);
			// Swiping (4,4) with (4,5) puts a yellow between (3,5) and (5,5), so the three clear.
			p.Do("swipe 4 4 4 5", "wait 5");
			Assert.Equal(19, p.G.Gameplay.Steps);
			AssertFilled(p);
			// PLAYING shows the turn settled after the diagonal refill.
			Assert.Equal(GameState.PLAYING, GameManager.GetState());
		}
		// Swiping (2,2) with (2,3) completes the yellow run along y=3, just below the portal
		// exits.
		rows = Play.Board((0, 3, 'Y'), (1, 3, 'Y'), (2, 2, 'Y'));
		rows[4] = "#########";
		using (var p = new Play(level: 1, levelText: Play.Level(rows, more: Portals))) {
			p.Open(1);
			// The entry (1,5) above the invisible row has (1,3) below it as its exit.
			Assert.Same(p.G.Cell(1, 3), p.G.Cell(1, 5).PortalOut);
			// The piece at the top of column 1 is kept so the check below can show the column
			// moved down through the portal.
			IPrimaryProperty above = p.Piece(1, 8);
			p.Do("swipe 2 2 2 3", "wait 5");
			Assert.Equal(19, p.G.Gameplay.Steps);
			AssertFilled(p);
			// A different piece at (1,8) means the column fell and the top was refilled.
			Assert.NotSame(above, p.Piece(1, 8));
		}
	}

	[Fact]
	public void A_placed_special_passes_through_a_portal_and_the_turn_settles()
	{
		// A column piece above the entry (1,5); the run of three cleared below the exit draws it through.
		string[] rows = Play.Board((1, 1, 'Y'), (1, 2, 'Y'), (0, 3, 'Y'), (1, 6, 'c'));
		rows[4] = "#########";
		using var p = new Play(level: 1, levelText: Play.Level(rows, more: Portals));
		p.Open(1);
		IPrimaryProperty special = p.Piece(1, 6);
		p.Do("swipe 0 3 1 3", "wait 8");
		// The same column piece object must end at (1,2), so it was moved across the portal, not
		// rebuilt.
		Assert.Same(special, p.Piece(1, 2));
		Assert.Equal(GameState.PLAYING, GameManager.GetState());
		AssertFilled(p);
	}

	[Fact]
	public void A_drop_count_lost_by_a_cleared_piece_does_not_stall_the_turn()
	{
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R'))));
		p.Open(1);
		p.Do("swipe 2 5 2 4", "wait 0.3");
		// Adds one count midway through the fall, as a cleared piece would leave behind; the turn
		// must still settle and the counter must return to 0 with no landing to account for it.
		GameplayController.DropCout++;
		p.Do("wait 4");
		Assert.Equal(GameState.PLAYING, GameManager.GetState());
		Assert.Equal(0, GameplayController.DropCout);
	}

	[Fact]
	public void A_level_file_gives_its_belts_portals_hidden_items_spawners_and_boss_stages()
	{
		LevelInfo l = new LevelParse().Parse("{\"board\":{\"width\":9,\"height\":9,\"tiles\":[\"AQ\",\"Aw\"],\"tokens\":[1,17],"
			+ "\"tokenDistribution\":[{\"colorid\":3,\"value\":2}],\"portals\":[{\"id\":1,\"in\":27,\"out\":45}],"
			+ "\"hiddenItems\":[{\"x\":1,\"y\":2,\"width\":2,\"height\":1}],\"conveyorBelts\":[{\"beltTiles\":[0,1,2],\"enterDir\":[\"Up\"],\"exitDir\":[\"Left\"]}]},"
			+ "\"objective\":{\"primary\":[{\"color\":\"OBJECT17\",\"value\":4},{\"effect\":\"SUGAR\",\"value\":5,\"rule\":\"x\"}],\"limit\":25,\"stars\":[10,20,30]},"
			+ "\"bossbattle\":{\"stages\":[{\"mode\":2,\"moveIdx\":3,\"noTiles\":4,\"blockerType\":1,\"blockerLevel\":2}]},"
			+ "\"spawnerConfigs\":[{\"name\":\"s\",\"tokenIds\":[17],\"posList\":[{\"x\":76,\"y\":0}],\"maxOnBoard\":2}]}");
		Assert.Equal(new[] { "AQ", "Aw" }, l.board.tiles);
		Assert.Equal(new[] { 1, 17 }, l.board.tokens);
		Assert.Equal(3, l.board.tokenDistribution[0].colorid);
		// The in and out fields of a portal are read into _in and _out.
		Assert.Equal((27, 45), (l.board.portals[0]._in, l.board.portals[0]._out));
		// A hidden item's x, y, width and height become a Rect.
		Assert.Equal(new Rect(1, 2, 2, 1), l.board.hiddenItems[0]);
		Assert.Single(l.board.conveyorBelts);
		Assert.Equal((PropertyColor.OBJECT17, 4), (l.objective.primary[0].color, l.objective.primary[0].value));
		// A goal given only an effect gets ANY as its colour; its rule field is not checked here.
		Assert.Equal((PropertyColor.ANY, PrimaryPropertyEffect.SUGAR), (l.objective.primary[1].color, l.objective.primary[1].effect));
		Assert.Equal(new[] { 10, 20, 30 }, l.objective.stars);
		Assert.Equal(25, l.objective.limit);
		Assert.Equal((2, 3, 4, 1, 2), (l.bossbattle.stages[0].mode, l.bossbattle.stages[0].moveIdx, l.bossbattle.stages[0].noTiles, l.bossbattle.stages[0].blockerType, l.bossbattle.stages[0].blockerLevel));
		spawnerConfig s = Assert.Single(l.spawnerConfigs);
		Assert.Equal(76f, s.posList[0].x);
		Assert.Equal(new[] { 17 }, s.tokenIds);
		Assert.Equal(2, s.maxOnBoard);
		// Missing spawnerConfigs must give an empty list, not null, as Assert.Empty throws on
		// null.
		Assert.Empty(new LevelParse().Parse("{\"board\":{},\"objective\":{}}").spawnerConfigs);
	}

	[Fact]
	public void Goals_count_their_colour_or_effect_down_to_done()
	{
		Goal red = new Goal { color = PropertyColor.RED, value = 2 };
		Goal rows = new Goal { effect = PrimaryPropertyEffect.ROW, value = 1 };
		red.reached = red.value;
		rows.reached = rows.value;
		// A colour goal ignores other colours, but matches its colour whatever effect comes with
		// it.
		Assert.False(red.GoalCheck(PropertyColor.BLUE));
		Assert.True(red.GoalCheck(PropertyColor.RED, PrimaryPropertyEffect.ROW));
		// An effect goal ignores a colour given without an effect, and matches its effect in any
		// colour.
		Assert.False(rows.GoalCheck(PropertyColor.RED));
		Assert.True(rows.GoalCheck(PropertyColor.GREEN, PrimaryPropertyEffect.ROW));
		Assert.True(rows.isDone);
		Assert.False(red.isDone);
		Assert.True(red.GoalCheck(PropertyColor.RED));
		Assert.True(red.isDone);
		// Starting from 2, two matching calls leave reached at -1, past zero.
		Assert.Equal(-1, red.reached);
	}

	[Fact]
	public void Stars_keep_the_best_and_unlocks_stop_at_the_last_level()
	{
		using var p = new Play();
		DataManager d = p.G.Data;
		// Only level 1 starts unlocked.
		Assert.True(d.isLevelUnlock(1));
		Assert.False(d.isLevelUnlock(2));
		d.SavePlayerStars(5, 2);
		// A lower later score does not replace the best of 2.
		d.SavePlayerStars(5, 1);
		Assert.Equal(2, d.GetPlayerStars(5));
		Assert.Equal(2, d.GetLevel(5).CurrentStars);
		d.UnlockLevel(197);
		d.UnlockLevel(198);
		Assert.True(d.GetLevel(197).isUnlock);
		// 198 is past the last level, so it has no entry and no lock pref is saved for it.
		Assert.Null(d.GetLevel(198));
		Assert.DoesNotContain("lock-198", p.Prefs);
		Assert.True(d.GetLevelById(197).isUnlock);
	}

	[Theory]
	[InlineData(BoosterType.SWAP_ANYWHERE, 0, "freeswap")]
	[InlineData(BoosterType.SINGLE_BLOCK_BREAKER, 1, "removeone")]
	[InlineData(BoosterType.COLOR_BREAKER, 2, "MAGIC")]
	[InlineData(BoosterType.COLUMNANDROW_BREAKER, 3, "collumandrow")]
	public void Buying_a_booster_costs_its_price_and_saves_its_count(BoosterType type, int index, string key)
	{
		// The coin check below takes 500 as the starting balance set by this pref.
		using var p = new Play("gold-=500");
		p.G.Store.BuyItemComplete(type);
		p.Do("wait 2");
		Assert.Equal(500 - p.G.Store.ItemsCost[index], p.G.Store.PlayerCoins);
		Assert.Equal(1, p.G.Store.PlayerItems[index]);
		// A sum of 1 shows only the bought slot changed.
		Assert.Equal(1, p.G.Store.PlayerItems.Sum());
		// Each booster type saves its count under its own pref key.
		Assert.Contains(key + "=1", p.Prefs);
		Assert.Equal("1", p.G.Boosters[index].count.text);
	}

	[Fact]
	public void Back_closes_popups_top_first_and_reports_when_none_is_open()
	{
		using var p = new Play("lock-2=1");
		// Level 2 is unlocked by the pref, so its detail popup opens, then the store opens on top
		// of it.
		p.Do("press play", "wait 2", "press level 2", "wait 1", "press store", "wait 1");
		// The stack runs from bottom to top.
		Assert.Equal(new Popup[] { p.G.Popups.MapDetailPopup, p.G.Popups.StorePopup }, p.G.Popups.popupstack);
		Assert.True(p.G.UI.Back());
		p.Do("wait 1");
		Assert.Same(p.G.Popups.MapDetailPopup, p.TopPopup);
		Assert.True(p.G.Popups.MapDetailPopup.gameObject.activeSelf);
		// The closed store is moved to its hide position.
		Assert.Equal(p.G.StorePopup.HidePosition, p.G.StorePopup.transform.localPosition);
		Assert.True(p.G.UI.Back());
		p.Do("wait 1");
		Assert.Empty(p.G.Popups.popupstack);
		// Back returns false when no popup is open.
		Assert.False(p.G.UI.Back());
		p.Do("key Escape", "wait 2");
		// Escape with no popup open goes back to the home scene.
		Assert.Same(p.G.Home, p.G.Manager.CurrentScene);
	}
}
