/*
 * Checks each player action by building a fresh Play (a temporary preferences file, and optionally
 * one level file replaced), driving it with text commands such as press, swipe, tap, key and wait,
 * then asserting on the current scene, the top popup, the game state, the pieces and the saved
 * preferences. Play's constructor seeds the game and waits before any test step runs, and Open
 * walks from home to a level being played. Each Play is disposed before the next one in the same
 * test, because disposal deletes its folder and puts Resources.Root back to the shipped files.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// One short test for each thing a player can do, played through the start program's commands.
public class PlayerTests
{
	// Row y=4 reads R R P G R..., and (2,5) is R: swiping (2,5) down makes three reds.
	static readonly string ThreeReds = Play.Level(Play.Board((1, 4, 'R')));

	[Fact]
	public void Start_opens_home_with_saved_levels_coins_and_settings()
	{
		// Each lock-N=1 unlocks level N and gold- holds the coins; sound=1 stores sound as off, so
		// SFX is silent while BGM, with no key saved, stays at full volume.
		using var p = new Play("lock-3=1 star-2=2 gold-=77 sound=1");
		Assert.Same(p.G.Home, p.G.Manager.CurrentScene);
		// This count comes from the shipped level data, so adding or removing a level file changes
		// it.
		Assert.Equal(197, p.G.Data.leveldata.Count);
		Assert.True(p.G.Data.GetLevel(3).isUnlock);
		Assert.False(p.G.Data.GetLevel(4).isUnlock);
		Assert.Equal(2, p.G.Data.GetLevel(2).CurrentStars);
		Assert.Equal(77, p.G.Store.PlayerCoins);
		Assert.Equal("77", p.G.UI.TextCoins.text);
		Assert.Equal("-", p.G.Store.pricetexts[3].text);
		Assert.Equal(0f, MasterAudio.BusVolumes["SFX"]);
		Assert.Equal(1f, MasterAudio.BusVolumes["BGM"]);
	}

	[Fact]
	public void Map_shows_numbers_stars_and_locks()
	{
		// LevelButtons is indexed from zero, so index 1 is level 2 with one saved star, and level
		// 3, which is neither unlocked nor starred, shows no star row.
		using var p = new Play("star-1=3 lock-2=1 star-2=1");
		p.Do("press play", "wait 2");
		Assert.Same(p.G.Map, p.G.Manager.CurrentScene);
		LevelButton b2 = p.G.LevelButtons[1];
		Assert.Equal("2", b2.number.text);
		Assert.True(b2.stars[0].activeSelf);
		Assert.False(b2.stars[1].activeSelf);
		Assert.True(p.G.LevelButtons[0].stars[2].activeSelf);
		Assert.True(p.G.LevelButtons[1].starParent.activeSelf);
		Assert.False(p.G.LevelButtons[2].starParent.activeSelf);
	}

	[Fact]
	public void Choosing_a_level_opens_its_detail_and_a_locked_one_does_nothing()
	{
		// Only level 2 is unlocked in the preferences, so pressing level 3 opens nothing, while
		// level 2 opens the detail popup and saves itself as the last level.
		using var p = new Play("lock-2=1");
		p.Do("press play", "wait 2", "press level 3", "wait 1");
		Assert.Null(p.TopPopup);
		p.Do("press level 2", "wait 1");
		Assert.Same(p.G.Popups.MapDetailPopup, p.TopPopup);
		Assert.Equal(2, p.G.Detail.level);
		Assert.Contains("lastlevel=2", p.Prefs);
		Vector3 pointer = p.G.Map.episodecontroller.pointer.position;
		// The map pointer moves to the chosen button; x is compared to three decimal places
		// because positions are floats.
		Assert.Equal(p.G.LevelButtons[1].transform.position.x, pointer.x, 3);
	}

	[Fact]
	public void Playing_a_level_builds_its_board_goals_and_moves()
	{
		using (var p = new Play()) {
			// The shipped level 1 gives 20 moves and an orange goal of 10, and every cell of the 9
			// by 9 board must hold a piece once it is built.
			p.Open(1);
			Assert.Same(p.G.Gameplay, p.G.Manager.CurrentScene);
			Assert.Equal(20, p.G.Gameplay.Steps);
			Assert.Equal(PropertyColor.ORANGE, p.Goal(0).color);
			Assert.Equal(10, p.Goal(0).reached);
			for (int x = 0; x < 9; x++)
				for (int y = 0; y < 9; y++)
					Assert.NotNull(p.Piece(x, y));
			Assert.True(GoogleAdsManager.Ads.isBannerShown);
			Assert.Contains("music_gaming", MasterAudio.Played);
		}
		// Levels 5, 6 and 20 have 44, 40 and 60 border pieces: the 4 that level 6 leaves in the pool are not pooled twice.
		using (var p = new Play("lock-5=1 lock-6=1 lock-20=1")) {
			p.Open(5);
			p.Do("press map", "wait 2", "press level 6", "wait 1", "press start", "wait 6", "press map", "wait 2", "press level 20", "wait 1", "press start", "wait 6");
			Transform borders = p.G.Tiles.borderparent;
			Assert.Equal(60, Enumerable.Range(0, borders.childCount).Count(i => borders.GetChild(i).gameObject.activeSelf));
		}
		// A goal of red row pieces shows the red icon.
		using (var p = new Play(level: 1, levelText: Play.Level(Play.Board(), "{\"color\":\"RED\",\"effect\":\"ROW\",\"value\":1,\"rule\":\"row\"}"))) {
			p.Open(1);
			// The icon's sprite id is compared with the colour's enum value, so a goal colour
			// picks its icon by that number.
			Assert.Equal((int)PropertyColor.RED, p.Goal(0).obj.icon.spriteId);
		}
	}

	[Fact]
	public void A_matching_swap_clears_scores_and_refills_and_a_bad_one_bounces()
	{
		using var p = new Play(level: 1, levelText: ThreeReds);
		p.Open(1);
		IPrimaryProperty a = p.Piece(4, 0), b = p.Piece(5, 0);
		// Row y=0 reads R O P G R O, so swapping (4,0) and (5,0) gives G O R P with no run in the
		// row or either column; the same piece objects return and no move is spent.
		p.Do("swipe 4 0 5 0", "wait 2");
		Assert.Same(a, p.Piece(4, 0));
		Assert.Same(b, p.Piece(5, 0));
		Assert.Equal(20, p.G.Gameplay.Steps);
		p.Do("swipe 2 5 2 4", "wait 4");
		Assert.Equal(19, p.G.Gameplay.Steps);
		// The goal asks for 50 reds and this match clears three, so at most 47 are left; cascades
		// after the refill may clear more.
		Assert.True(p.Goal(0).reached <= 47);
		Assert.Equal("150", p.Score);
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				Assert.NotNull(p.Piece(x, y));
		// A full board and PLAYING state show that the refill finished and that the score of 150
		// came from this one match.
		Assert.Equal(GameState.PLAYING, GameManager.GetState());
	}

	[Fact]
	public void Four_and_five_in_a_line_make_specials_and_a_magic_piece_clears_its_colour()
	{
		// With (4,4) turned orange the row reads R R R R O after the swipe, four in a line, which
		// gives a row or column piece at the cell the red moved into.
		using (var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R'), (3, 4, 'R'), (4, 4, 'O'))))) {
			p.Open(1);
			p.Do("swipe 2 5 2 4", "wait 1");
			Assert.Contains(p.Piece(2, 4).effect, new[] { PrimaryPropertyEffect.ROW, PrimaryPropertyEffect.COLUMN });
		}
		// Here (4,4) keeps its base red, so the swipe lines up five reds from x=0 to 4, and the
		// piece left at (2,4) is the magic one.
		using (var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R'), (3, 4, 'R'))))) {
			p.Open(1);
			p.Do("swipe 2 5 2 4", "wait 1");
			Assert.Equal(PrimaryPropertyEffect.MAGIC, p.Piece(2, 4).effect);
			int left = p.Goal(0).reached;
			// The cell below, (2,3), is red on the base board ((2 + 6) mod 4 = 0), so swapping the
			// magic piece with it should clear reds across the board: more than 8 beyond the count
			// just read.
			p.Do("wait 4", "swipe 2 4 2 3", "wait 5");
			Assert.True(p.Goal(0).reached < left - 8, "reds left " + p.Goal(0).reached);
		}
	}

	[Fact]
	public void A_stone_layer_counts_toward_its_goal_and_two_cake_holders_end_the_turn_once()
	{
		// The goal counts the cells carrying the CQ layer, placed at (1,4) and (7,7), so it starts
		// at 2; the red match runs through (1,4) and clears one of them.
		string level = Play.Level(Play.Board((1, 4, 'R')), "{\"color\":\"OBJ2NDCQ_1\",\"value\":2}", layers: new[] { (1, 4, "CQ"), (7, 7, "CQ") });
		using (var p = new Play(level: 1, levelText: level)) {
			p.Open(1);
			Assert.Equal(2, p.Goal(0).reached);
			p.Do("swipe 2 5 2 4", "wait 4");
			Assert.Equal(1, p.Goal(0).reached);
		}
		// Both holders, filled by one match, send their cakes; the boss countdown (1) then runs its stage once (+3 - 1) and marks the next (+3).
		string boss = "},\"bossbattle\":{\"stages\":[{\"mode\":1,\"moveIdx\":3,\"noTiles\":2}],\"loopingStages\":[{\"mode\":1,\"moveIdx\":3,\"noTiles\":2}]";
		level = Play.Level(Play.Board((1, 4, 'R'), (0, 3, 'h'), (1, 3, 'h')), layers: new[] { (8, 8, "AQAQ") }, more: boss);
		using (var p = new Play(level: 1, levelText: level)) {
			p.Open(1);
			p.Piece(0, 3).level = 2;
			p.Piece(1, 3).level = 2;
			p.Do("swipe 2 5 2 4", "wait 5");
			Assert.Equal(6, p.G.Tiles.tiles.Count(t => !t.isNullPrimaryProperty() && t.primaryproperty.color == PropertyColor.OBJECT121));
			Assert.Equal(5, p.G.Tiles.counttostore);
		}
	}

	[Fact]
	public void Winning_fires_the_bonus_then_saves_stars_and_unlocks_the_next_level()
	{
		// A goal of only three reds is met by the single match, and the long wait lets the
		// leftover-move bonus and the win popup finish before stars and the unlock are read.
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R')), "{\"color\":\"RED\",\"value\":3}"));
		p.Open(1);
		p.Do("swipe 2 5 2 4", "wait 30");
		Assert.Same(p.G.Popups.winpopup, p.TopPopup);
		Assert.Equal(GameState.WIN, GameManager.GetState());
		Assert.True(p.G.Data.GetPlayerStars(1) >= 1);
		Assert.True(p.G.Data.GetLevel(2).isUnlock);
		Assert.Contains("lock-2=1", p.Prefs);
	}

	[Fact]
	public void Running_out_of_moves_with_goals_left_loses()
	{
		// With a limit of one move, the matching swipe spends the last move while 47 or more reds
		// are still wanted, so the lose popup opens and level 2 stays locked.
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R')), limit: 1));
		p.Open(1);
		p.Do("swipe 2 5 2 4", "wait 8");
		Assert.Equal(0, p.G.Gameplay.Steps);
		Assert.Same(p.G.Popups.LosePopup, p.TopPopup);
		Assert.Equal(GameState.LOSE, GameManager.GetState());
		Assert.False(p.G.Data.GetLevel(2).isUnlock);
	}

	[Fact]
	public void With_no_move_the_board_reshuffles_and_an_idle_player_gets_a_hint()
	{
		// NoMoveBoard has no legal swap from the start, so the waiting time has to end with a
		// reshuffled board that has one.
		using (var p = new Play(level: 1, levelText: Play.Level(Play.NoMoveBoard))) {
			p.Open(1);
			Assert.True(GameplayController.isNomoremove());
			p.Do("wait 10");
			Assert.False(GameplayController.isNomoremove());
		}
		using (var p = new Play()) {
			p.Open(1);
			// Left idle for six seconds, the game marks a swappable pair in AvaiableTile and
			// enlarges at least one of its pieces.
			p.Do("wait 6");
			Tile[] hint = p.G.Tiles.AvaiableTile;
			Assert.True(hint[0].primaryproperty.getGameObject().transform.localScale.x > 1.0001f
				|| hint[1].primaryproperty.getGameObject().transform.localScale.x > 1.0001f);
			// Swiping the hinted pair must count as a real move, which proves the hint was a legal
			// swap: 20 moves go down to 19.
			p.Do("swipe " + hint[0].x + " " + hint[0].y + " " + hint[1].x + " " + hint[1].y, "wait 3");
			Assert.Equal(19, p.G.Gameplay.Steps);
		}
	}

	// Every reshuffle ends on a full board with a move and no line standing (seed 1 drew for ever, 9 placed a matching last piece).
	[Theory]
	[InlineData(1)]
	[InlineData(9)]
	public void A_reshuffle_ends_with_a_move_and_no_line_standing(int seed)
	{
		using var p = new Play(level: 1, levelText: Play.Level(Play.NoMoveBoard));
		// The seed is set before Open, so the reshuffle draws from that seed; each cell must end
		// holding a piece that is not already part of a line.
		p.Do("seed " + seed);
		p.Open(1);
		p.Do("wait 20");
		Assert.False(GameplayController.isNomoremove());
		foreach (Tile t in p.G.Tiles.tiles)
			Assert.True(!t.isNullPrimaryProperty() && t.MatchCheck(true) == MatchResult.FALSE, "cell " + t.x + "," + t.y);
	}

	[Fact]
	public void From_the_end_popups_next_opens_the_next_level_retry_restarts_and_map_opens_the_map()
	{
		using (var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R')), "{\"color\":\"RED\",\"value\":3}"))) {
			p.Open(1);
			// The winning swipe is followed by pressing next on the win popup, which must load
			// level 2 ready to play with the popup stack empty.
			p.Do("swipe 2 5 2 4", "wait 30", "press next", "wait 8");
			Assert.Equal(2, p.G.Gameplay.Level);
			Assert.Equal(GameState.PLAYING, GameManager.GetState());
			Assert.Null(p.TopPopup);
		}
		using (var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R')), limit: 1))) {
			p.Open(1);
			// Retry after losing replays level 1 from the start, so the move count is back at its
			// limit of one; losing again then offers the map.
			p.Do("swipe 2 5 2 4", "wait 8", "press retry", "wait 8");
			Assert.Equal(1, p.G.Gameplay.Steps);
			Assert.Equal(GameState.PLAYING, GameManager.GetState());
			p.Do("swipe 2 5 2 4", "wait 8", "press map", "wait 2");
			Assert.Same(p.G.Map, p.G.Manager.CurrentScene);
		}
	}

	[Fact]
	public void Back_opens_pause_closes_the_top_popup_and_is_refused_on_the_end_popups()
	{
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R')), limit: 1));
		p.Open(1);
		// Escape while playing opens pause; store opened from pause lies on top of it, and escape
		// closes only the top popup, leaving pause open and active.
		p.Do("key Escape", "wait 1");
		Assert.Same(p.G.Popups.PausePopup, p.TopPopup);
		p.Do("press store", "wait 1");
		Assert.Same(p.G.Popups.StorePopup, p.TopPopup);
		p.Do("key Escape", "wait 1");
		Assert.Same(p.G.Popups.PausePopup, p.TopPopup);
		Assert.True(p.G.Popups.PausePopup.gameObject.activeSelf);
		p.Do("press resume", "wait 1");
		Assert.Null(p.TopPopup);
		// Once the single move is spent and the lose popup is up, escape leaves that popup on top
		// instead of closing it.
		p.Do("swipe 2 5 2 4", "wait 8", "key Escape", "wait 1");
		Assert.Same(p.G.Popups.LosePopup, p.TopPopup);
	}

	[Fact]
	public void Store_packs_are_refused_unpaid_and_a_paid_pack_adds_coins()
	{
		// Play's constructor has set purchases to fail, so the first pack leaves the 5 coins as
		// they are; once paying is allowed the second adds 225, giving 230 on screen and in the
		// preferences.
		using var p = new Play("gold-=5");
		p.Do("press play", "wait 2", "press store", "wait 1");
		Assert.Same(p.G.Popups.StorePopup, p.TopPopup);
		Assert.Equal(p.G.StorePopup.SelectMapShowtPosition, p.G.StorePopup.ShowPosition);
		p.Do("press buy099", "wait 1");
		Assert.Equal(5, p.G.Store.PlayerCoins);
		UnityPurchasing.PayForTest(true);
		p.Do("press buy399", "wait 2");
		Assert.Equal(230, p.G.Store.PlayerCoins);
		Assert.Equal("230", p.G.UI.TextCoins.text);
		Assert.Contains("gold-=230", p.Prefs);
		Assert.False(p.G.StorePopup.goldBar.activeSelf);
		// The store popup takes its position and coin bar from where it is opened: from the map
		// the bar is hidden, from a level being played it is shown.
		p.Do("press close", "wait 1", "press level 1", "wait 1", "press start", "wait 6", "press store", "wait 1");
		Assert.Equal(p.G.StorePopup.GameplayShowPosition, p.G.StorePopup.ShowPosition);
		Assert.True(p.G.StorePopup.goldBar.activeSelf);
		p.Do("press close", "wait 1", "press map", "wait 2", "press store", "wait 1");
		Assert.Equal(p.G.StorePopup.SelectMapShowtPosition, p.G.StorePopup.ShowPosition);
		Assert.False(p.G.StorePopup.goldBar.activeSelf);
	}

	[Fact]
	public void Boosters_are_bought_with_coins_and_used_on_the_board_without_a_move()
	{
		// removeone=1 gives the second booster one use; the first has none, so pressing it offers
		// a purchase instead.
		using var p = new Play("gold-=100 removeone=1", 1, ThreeReds);
		p.Open(1);
		Assert.Equal("1", p.G.Boosters[1].count.text);
		p.Do("press booster 1", "wait 1");
		Assert.Same(p.G.Popups.BuyItemPopup, p.TopPopup);
		p.Do("press buy", "wait 2");
		// Buying spends 40 of the 100 coins and saves the new count under freeswap.
		Assert.Equal(60, p.G.Store.PlayerCoins);
		Assert.Equal(1, p.G.Store.PlayerItems[0]);
		Assert.Contains("freeswap=1", p.Prefs);
		IPrimaryProperty target = p.Piece(4, 4);
		// The second booster is armed and then used on cell (4,4): the piece there is replaced,
		// its count drops to zero, and no move is spent.
		p.Do("press booster 2", "tap 4 4", "wait 4");
		Assert.NotSame(target, p.Piece(4, 4));
		Assert.Equal(0, p.G.Store.PlayerItems[1]);
		Assert.Equal(20, p.G.Gameplay.Steps);
		Assert.False(p.G.Gameplay.isUseItemProcess);
	}

	[Fact]
	public void Sound_and_music_buttons_toggle_and_save()
	{
		using var p = new Play();
		// The button's sprite id while sound is on is kept so the test can check that it changes
		// with the toggle and comes back with it.
		int soundOn = p.G.UI.EpisodeAudioButtons[0].spriteId;
		p.Do("press sound", "press music");
		Assert.False(AudioController.isSoundOn());
		Assert.False(AudioController.isMusicOn());
		Assert.Equal(0f, MasterAudio.BusVolumes["SFX"]);
		Assert.Equal(0f, MasterAudio.BusVolumes["BGM"]);
		Assert.NotEqual(soundOn, p.G.UI.EpisodeAudioButtons[0].spriteId);
		// Turning sound off saves sound=1, the same key and value that the start test reads as
		// sound off.
		Assert.Contains("sound=1", p.Prefs);
		p.Do("press sound");
		Assert.True(AudioController.isSoundOn());
		Assert.Equal(soundOn, p.G.UI.EpisodeAudioButtons[0].spriteId);
	}

	[Fact]
	public void Score_counts_up_and_lights_a_star_per_threshold()
	{
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R'))));
		p.Open(1);
		// The level's star thresholds are 100, 200 and 300, so a score of 150 lights one star; the
		// first star's sprite id then differs from the second's.
		Assert.Equal(0, (int)Host.SceneBuilder.Get(p.G.UI, "star"));
		p.Do("swipe 2 5 2 4", "wait 4");
		Assert.Equal("150", p.Score);
		Assert.Equal(1, (int)Host.SceneBuilder.Get(p.G.UI, "star"));
		Assert.Equal(65, p.G.UI.stars[0].spriteId);
		Assert.Equal(64, p.G.UI.stars[1].spriteId);
		Assert.True(p.G.UI.scorebar.fillAmount > 0.07f);
	}

	[Fact]
	public void Editor_keys_and_palette_change_the_board_and_the_map()
	{
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board((1, 4, 'R'))));
		p.Open(1);
		Vector3 row = p.G.Palette[0].transform.position;
		// Invariant formatting keeps a '.' as the decimal point in the world position, whatever
		// the machine's culture; that tap picks palette entry 0 and the next one puts it on cell
		// (6,6).
		p.Do(FormattableString.Invariant($"tap @{row.x} {row.y}"), "tap 6 6", "wait 1");
		Assert.Equal(PrimaryPropertyEffect.ROW, p.Piece(6, 6).effect);
		// After the keys A and D the move count is back at 20 and the placed row piece at (6,6) is
		// gone.
		p.Do("swipe 2 5 2 4", "wait 4", "key A", "key D", "wait 7");
		Assert.Equal(20, p.G.Gameplay.Steps);
		Assert.Equal(PrimaryPropertyEffect.NONE, p.Piece(6, 6).effect);
		p.Do("press map", "wait 2", "key I", "key I", "key S");
		var def = p.G.ButtonPosition.ButtonPositions[p.G.ButtonPosition.index];
		Assert.Equal(2, def.ButtonMapPosition.Count);
		Assert.Empty(p.G.ButtonPosition.Buttons);
	}

	[Fact]
	public void The_rate_popup_shows_and_back_closes_it()
	{
		using var p = new Play();
		// The rate popup opens from the home scene, and escape closes it without leaving home.
		p.Do("press rate", "wait 1");
		Assert.Same(p.G.Popups.RatePopup, p.TopPopup);
		p.Do("key Escape", "wait 1");
		Assert.Null(p.TopPopup);
		Assert.Same(p.G.Home, p.G.Manager.CurrentScene);
	}
}
