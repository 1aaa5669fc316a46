using UnityEngine;
using Xunit;

// The rules the jobs rest on: match shapes, specials and their combinations, falling, goals, saved progress, the store, popups.
public class RuleTests
{
	static (int, int, char)[] Yellow(params int[] xy)
	{
		var cells = new (int, int, char)[xy.Length / 2];
		for (int i = 0; i < cells.Length; i++) cells[i] = (xy[2 * i], xy[2 * i + 1], 'Y');
		return cells;
	}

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
		Assert.Equal(expected, first.MatchCheck(true));
		first.MatchCheck(false);
		p.Do("wait 0.1");
		var made = p.G.Tiles.tiles.Where(t => !t.isNullPrimaryProperty() && t.primaryproperty.effect != PrimaryPropertyEffect.NONE).ToList();
		Assert.Equal(special == PrimaryPropertyEffect.NONE ? 0 : 1, made.Count);
		if (made.Count == 1) {
			Assert.Equal(special, made[0].primaryproperty.effect);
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
		using var p = new Play(level: 1, levelText: Play.Level(Play.Board(), "{\"color\":\"ANY\",\"value\":500}"));
		p.Open(1);
		p.G.Tiles.SpawnSpecialPrimaryProperty(p.G.Cell(4, 4), PropertyColor.RED, a);
		p.G.Tiles.SpawnSpecialPrimaryProperty(p.G.Cell(5, 4), PropertyColor.RED, b);
		p.Do("wait 1", "swipe 4 4 5 4", "wait 10");
		Assert.True(500 - p.Goal(0).reached >= cleared, "cleared " + (500 - p.Goal(0).reached));
	}
}
