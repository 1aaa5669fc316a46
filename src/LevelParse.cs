/*
 * Builds a LevelInfo from level JSON with System.Text.Json, one section after another: board,
 * objective, boss battle, then spawner configs. Small helpers read one named member and fall back
 * when the parent is not an object or the member is missing or of another kind: 0 for numbers,
 * false for booleans, null for strings, and no elements for arrays. Every value is copied out as
 * an int, string or bool before the document is disposed at the end of Parse.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Reads a level file: compact JSON whose names are LevelInfo's fields. Missing parts stay empty.
/// Belt tiles and spawner positions are tiles indices (rows from the bottom); portals are level-data indices.
/// </summary>
public class LevelParse {

	public LevelInfo Parse(string text){
		using JsonDocument doc = JsonDocument.Parse (text);
		JsonElement root = doc.RootElement;
		LevelInfo l = new LevelInfo ();
		Board b = l.board;
		JsonElement e = Get (root, "board");
		b.width = Int (e, "width");
		b.height = Int (e, "height");
		foreach (JsonElement t in List (e, "tiles")) b.tiles.Add (t.GetString ());
		foreach (JsonElement t in List (e, "tokens")) b.tokens.Add (t.GetInt32 ());
		// Each entry pairs a colour id with its value; a missing member reads as 0.
		foreach (JsonElement t in List (e, "tokenDistribution")) b.tokenDistribution.Add (new TokenDistribution (Int (t, "colorid"), Int (t, "value")));
		foreach (JsonElement t in List (e, "portals")) {
			Portal p = new Portal ();
			p.id = Int (t, "id");
			p.angle = Int (t, "angle");
			// The JSON keys "in" and "out" fill _in and _out.
			p._in = Int (t, "in");
			p._out = Int (t, "out");
			b.portals.Add (p);
		}
		foreach (JsonElement t in List (e, "hiddenItems")) b.hiddenItems.Add (ToRect (t));
		foreach (JsonElement t in List (e, "randomHiddenItems")) b.randomHiddenItems.Add (ToRect (t));
		foreach (JsonElement t in List (e, "conveyorBelts")) {
			ConveyorBelts c = new ConveyorBelts ();
			foreach (JsonElement d in List (t, "beltTiles")) c.AddBeltTiles (d.GetInt32 ());
			foreach (JsonElement d in List (t, "enterDir")) c.AddEnterDir (d.GetString ());
			foreach (JsonElement d in List (t, "exitDir")) c.AddExitDir (d.GetString ());
			b.conveyorBelts.Add (c);
		}

		e = Get (root, "objective");
		l.objective.id = Int (e, "id");
		l.objective.limit = Int (e, "limit");
		int i = 0;
		// Fills the stars array in place from index 0; slots past the given thresholds are left as
		// they were.
		foreach (JsonElement t in List (e, "stars")) l.objective.stars [i++] = t.GetInt32 ();
		foreach (JsonElement t in List (e, "primary")) {
			Goal g = new Goal ();
			g.id = Int (t, "id");
			g.value = Int (t, "value");
			g.rule = Str (t, "rule");
			// The names must match the enum members exactly: "RED" gives PropertyColor.RED, while
			// an unknown name or one in other case makes Enum.Parse throw.
			if (Str (t, "color") != null) g.color = Enum.Parse<PropertyColor> (Str (t, "color"));
			if (Str (t, "effect") != null) g.effect = Enum.Parse<PrimaryPropertyEffect> (Str (t, "effect"));
			l.objective.primary.Add (g);
		}

		e = Get (root, "bossbattle");
		foreach (JsonElement t in List (e, "stages")) l.bossbattle.stages.Add (ToStage (t));
		foreach (JsonElement t in List (e, "loopingStages")) l.bossbattle.loopingStages.Add (ToStage (t));

		// Replaced even when the section is missing, so a level without spawners gets an empty
		// list, not null.
		l.spawnerConfigs = new List<spawnerConfig> ();
		foreach (JsonElement t in List (root, "spawnerConfigs")) {
			spawnerConfig s = new spawnerConfig ();
			// A missing name becomes an empty string, so later code never sees null here.
			s.name = Str (t, "name") ?? string.Empty;
			s.probability = Int (t, "probability");
			s.movesBeforeForce = Int (t, "movesBeforeForce");
			s.maxOnBoard = Int (t, "maxOnBoard");
			s.maxPerMove = Int (t, "maxPerMove");
			s.totalToSpawn = Int (t, "totalToSpawn");
			// Only a JSON true reads as true; a missing member, the string "true" or 1 all read as
			// false.
			s.waitAfterRemoval = Bool (t, "waitAfterRemoval");
			s.ignoreDropItemHeight = Bool (t, "ignoreDropItemHeight");
			foreach (JsonElement d in List (t, "posList")) s.posList.Add (new Vector2 (Int (d, "x"), Int (d, "y")));
			// One on-board count per token id, starting at none.
			foreach (JsonElement d in List (t, "tokenIds")) {
				s.tokenIds.Add (d.GetInt32 ());
				s.CurrentOnBoard.Add (0);
			}
			l.spawnerConfigs.Add (s);
		}
		return l;
	}

	static JsonElement Get(JsonElement o, string name){
		JsonElement v;
		// default(JsonElement) has ValueKind Undefined, so the callers' kind checks fail and fall
		// back to their defaults.
		return o.ValueKind == JsonValueKind.Object && o.TryGetProperty (name, out v) ? v : default (JsonElement);
	}

	static IEnumerable<JsonElement> List(JsonElement o, string name){
		JsonElement v = Get (o, name);
		// An empty array stands in for a missing list, so the foreach loops in Parse just run zero
		// times.
		return v.ValueKind == JsonValueKind.Array ? v.EnumerateArray () : new JsonElement[0];
	}

	static int Int(JsonElement o, string name){
		JsonElement v = Get (o, name);
		// GetInt32 throws when the number is not a whole Int32, such as 2.5 or 3000000000.
		return v.ValueKind == JsonValueKind.Number ? v.GetInt32 () : 0;
	}

	static bool Bool(JsonElement o, string name){
		return Get (o, name).ValueKind == JsonValueKind.True;
	}

	static string Str(JsonElement o, string name){
		JsonElement v = Get (o, name);
		return v.ValueKind == JsonValueKind.String ? v.GetString () : null;
	}

	static Rect ToRect(JsonElement o){
		// Built from whole numbers, so fractional values cannot come from the file.
		return new Rect (Int (o, "x"), Int (o, "y"), Int (o, "width"), Int (o, "height"));
	}

	static stage ToStage(JsonElement o){
		// A missing field in a stage reads as 0.
		stage s = new stage ();
		s.blockerLevel = Int (o, "blockerLevel");
		s.blockerType = Int (o, "blockerType");
		s.mode = Int (o, "mode");
		s.moveIdx = Int (o, "moveIdx");
		s.noTiles = Int (o, "noTiles");
		return s;
	}
}
