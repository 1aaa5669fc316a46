using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using DarkTonic.MasterAudio;

namespace Host
{
	// The engine's part: builds the scene, then reads commands from standard input, one a line, and answers each.
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = DefaultPrefsPath();
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
				else {
					Console.Error.WriteLine("usage: Host [--prefs PATH]   (commands on standard input)");
					return 2;
				}
			}
			Game g = SceneBuilder.Build(prefs);
			string line;
			while ((line = Console.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine(Commands.Run(g, line));
			}
			return 0;
		}

		// Progress lasts between runs: a file under the user's local data folder.
		public static string DefaultPrefsPath()
		{
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			if (string.IsNullOrEmpty(dir)) dir = AppContext.BaseDirectory;
			return Path.Combine(dir, "match3-host", "PlayerPrefs.txt");
		}
	}

	public static class Commands
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		// Runs one command line and returns its answer.
		public static string Run(Game g, string line)
		{
			string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			int errors = Engine.Errors.Count;
			string answer = "ok";
			try {
				switch (w[0].ToLowerInvariant()) {
				case "wait": Engine.Run(F(w, 1)); break;
				case "swipe": Swipe(g.CellToScreen(I(w, 1), I(w, 2)), g.CellToScreen(I(w, 3), I(w, 4))); break;
				case "tap":
					if (w.Length > 1 && w[1].StartsWith("@"))
						Tap(g.WorldToScreen(new Vector3(float.Parse(w[1].Substring(1), Inv), F(w, 2), 0)));
					else
						Tap(g.CellToScreen(I(w, 1), I(w, 2)));
					break;
				case "key":
					Input.FeedKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
					Engine.Step();
					break;
				case "press":
					Action button = g.Button(line.Substring(line.IndexOf(' ') + 1));
					// The game's own exception, logged as the engine logs a script's.
					try { button(); }
					catch (Exception e) { Engine.Errors.Add(e); Console.Error.WriteLine(e); }
					break;
				case "seed": UnityEngine.Random.InitState(I(w, 1)); break;
				case "show": answer = Show(g); break;
				default: return "error: unknown command '" + w[0] + "' (wait, swipe, tap, key, press, seed, show)";
				}
			}
			catch (Exception e) {
				return "error: " + e.Message;
			}
			if (Engine.Errors.Count > errors) {
				Exception e = Engine.Errors[errors];
				answer += " (" + (Engine.Errors.Count - errors) + " script error(s), first: " + e.GetType().Name + ": " + e.Message + ")";
			}
			return answer;
		}

		static float F(string[] w, int i) { return float.Parse(w[i], Inv); }
		static int I(string[] w, int i) { return int.Parse(w[i], Inv); }

		// Pointer down on a, dragged to b over several frames, released: one input event a frame.
		public static void Swipe(Vector3 a, Vector3 b)
		{
			Input.FeedMouseDown(a);
			Engine.Step();
			for (int i = 1; i <= 6; i++) {
				Input.FeedMouseMove(a + (b - a) * (i / 6f));
				Engine.Step();
			}
			Input.FeedMouseUp(b);
			Engine.Step();
		}

		public static void Tap(Vector3 p)
		{
			Input.FeedMouseDown(p);
			Engine.Step();
			Input.FeedMouseMove(p);
			Engine.Step();
			Input.FeedMouseUp(p);
			Engine.Step();
		}

		// What the screen shows, as text.
		public static string Show(Game g)
		{
			StringBuilder s = new StringBuilder();
			UIManager ui = g.UI;
			GameManager m = g.Manager;
			s.Append("scene ").Append(m.scenename).Append("  state ").Append(m.gamestate);
			if (m.scenename == SceneName.GAMEPLAY) {
				int lit = 0;
				foreach (tk2dSprite st in ui.stars) if (st.spriteId == 65) lit++;
				s.Append("  level ").Append(g.Gameplay.Level).Append("  moves ").Append(ui.StepLimit.text)
					.Append("  score ").Append(((tk2dTextMesh)SceneBuilder.Get(ui, "score")).text).Append("  stars ").Append(lit).Append("/3")
					.Append("  bar ").Append(ui.scorebar.fillAmount.ToString("0.00", Inv));
			}
			s.AppendLine();
			if (m.scenename == SceneName.GAMEPLAY && g.Gameplay.levelinfo != null) {
				List<string> goals = new List<string>();
				foreach (Goal goal in g.Gameplay.levelinfo.objective.primary)
					goals.Add(goal.color + (goal.effect != PrimaryPropertyEffect.NONE ? "/" + goal.effect : "") + (goal.isDone ? " done" : " " + goal.reached + " left"));
				s.Append("goals: ").AppendLine(string.Join(", ", goals));
			}
			s.Append("coins ").Append(ui.TextCoins.text).Append("  boosters");
			string[] bn = { "swap", "remove", "magic", "rowcol" };
			for (int i = 0; i < g.Boosters.Length; i++) s.Append(' ').Append(i + 1).Append(':').Append(bn[i]).Append('=').Append(g.Boosters[i].count.text);
			s.Append("  banner ").Append(GoogleAdsManager.Ads.isBannerShown ? "on" : "off");
			s.Append("  sound ").Append(ui.EpisodeAudioButtons[0].spriteId == g.Setting.SoundOnSprite ? "on" : "off");
			s.Append("  music ").Append(ui.EpisodeAudioButtons[1].spriteId == g.Setting.MusicOnSprite ? "on" : "off").AppendLine();
			List<string> pops = new List<string>();
			foreach (Popup p in g.Popups.popupstack) pops.Add(PopupText(g, p));
			s.Append("popups: ").AppendLine(pops.Count == 0 ? "none" : string.Join(", ", pops));
			if (m.scenename == SceneName.GAMEPLAY) Board(g, s);
			if (m.scenename == SceneName.SELECTEPISODE) MapButtons(g, s);
			List<string> played = MasterAudio.Played;
			if (g.SoundsShown > played.Count) g.SoundsShown = 0;
			s.Append("sounds: ").Append(played.Count == g.SoundsShown ? "none" : string.Join(", ", played.GetRange(g.SoundsShown, played.Count - g.SoundsShown)));
			g.SoundsShown = played.Count;
			return s.ToString();
		}

		static string PopupText(Game g, Popup p)
		{
			if (p == g.Detail) return p.name + "(level " + g.Detail.level + ")";
			if (p == g.BuyItem && g.BuyItem.booster != null) return p.name + "(" + g.BuyItem.booster.type + ")";
			if (p != g.StorePopup) return p.name;
			List<string> prices = new List<string>();
			foreach (TextMesh t in g.Store.pricetexts) prices.Add(t.text);
			return p.name + "(prices " + string.Join(" ", prices) + (g.StorePopup.goldBar.activeSelf ? ", gold bar" : "") + ")";
		}

		static void Board(Game g, StringBuilder s)
		{
			UIManager ui = g.UI;
			List<string> notes = new List<string>();
			if (g.Background.render.sprite != null) notes.Add("background " + g.Background.render.sprite.name);
			if (ui.bonustime.transform.localPosition.y < 4.8f) notes.Add("bonus time");
			if (ui.Nomoremove.transform.localPosition.y < 4.8f) notes.Add("no more moves");
			if (ui.TargetPopup.transform.localPosition.y < 5.7f) notes.Add("goal popup");
			foreach (GameObject t in g.Tutorials.Tutorials) if (t.activeSelf) notes.Add("tutorial " + t.name);
			object booster = SceneBuilder.Get(g.Gameplay, "booster");
			if (booster != null) notes.Add("booster in use " + booster);
			s.Append("shown: ").AppendLine(string.Join(", ", notes));
			string[,] cells = new string[GameplayController.Width, GameplayController.Height];
			int width = 1;
			for (int y = 0; y < GameplayController.Height; y++)
				for (int x = 0; x < GameplayController.Width; x++) {
					string c = cells[x, y] = CellCode(g.Cell(x, y));
					width = Math.Max(width, c.Length);
				}
			s.Append("board (x 0..8 left to right, y 8 top to 0 bottom):").AppendLine();
			for (int y = GameplayController.Height - 1; y >= 0; y--) {
				StringBuilder row = new StringBuilder();
				row.Append(y).Append(" |");
				for (int x = 0; x < GameplayController.Width; x++) row.Append(' ').Append(cells[x, y].PadRight(width));
				s.AppendLine(row.ToString().TrimEnd());
			}
			s.Append("palette:");
			foreach (PrimaryProperty p in g.Palette) {
				Vector3 w = p.transform.position;
				s.Append(' ').Append(p.name).Append(" @").Append(w.x.ToString("0.##", Inv)).Append(' ').Append(w.y.ToString("0.##", Inv));
			}
			s.AppendLine();
		}

		// One short code a cell: the piece (colour or object, special kind, level), then its layers in brackets; invisible cells blank.
		public static string CellCode(Tile t)
		{
			if (t.isInvisible) return "";
			string c = t.isNullPrimaryProperty() ? "." : PieceCode(t.primaryproperty);
			List<string> layers = new List<string>();
			for (int i = 0; i < t.SecondPropertyCount; i++) {
				ISecondProperty l = t.getSecondPropertyAt(i);
				layers.Add(LayerCode(l) + (l.level > 1 ? ":" + l.level : ""));
			}
			if (t.PortalIn != null || t.PortalOut != null) layers.Add("pt");
			// A hint pulses the piece's scale.
			if (!t.isNullPrimaryProperty() && t.primaryproperty.getGameObject().transform.localScale.x > 1.0001f) c += "!";
			return layers.Count == 0 ? c : c + "[" + string.Join("+", layers) + "]";
		}

		static string PieceCode(IPrimaryProperty p)
		{
			string c;
			bool plain = true;
			switch (p.color) {
			case PropertyColor.RED: c = "R"; break;
			case PropertyColor.ORANGE: c = "O"; break;
			case PropertyColor.PURPLE: c = "P"; break;
			case PropertyColor.GREEN: c = "G"; break;
			case PropertyColor.LIGHTBLUE: c = "L"; break;
			case PropertyColor.BLUE: c = "B"; break;
			case PropertyColor.YELLOW: c = "Y"; break;
			case PropertyColor.PINK: c = "K"; break;
			case PropertyColor.ANY: c = ""; break;
			case PropertyColor.NULLOBJECT: c = "x"; plain = false; break;
			case PropertyColor.GUMBALL_RESULT: c = "gr"; plain = false; break;
			default:
				string n = p.color.ToString();
				c = n.StartsWith("GUMBALL") ? "gb" : n.StartsWith("OBJECT") ? "o" + n.Substring(6).Split('_')[0] : n;
				plain = false;
				break;
			}
			switch (p.effect) {
			case PrimaryPropertyEffect.SUGAR: c += "s"; break;
			case PrimaryPropertyEffect.ROW: c += "r"; break;
			case PrimaryPropertyEffect.COLUMN: c += "c"; break;
			case PrimaryPropertyEffect.BOOM: c += "b"; break;
			case PrimaryPropertyEffect.MAGIC: c += "m"; break;
			case PrimaryPropertyEffect.MAGICCOLOR: c += "M"; break;
			}
			if (!plain) c += ":" + p.level;
			return c;
		}

		static string LayerCode(ISecondProperty l)
		{
			if (l is Object2ndBoat) return "boat";
			if (l is ObjectLine2nd) return "belt";
			string n = l.color.ToString();
			if (n.StartsWith("OBJ2ND")) return n.Substring(6).Split('_')[0];
			switch (l.color) {
			case PropertyColor.HONEY: return "H";
			case PropertyColor.BQ_PANEL: return "BQ";
			case PropertyColor.OBJECTID7TYPE1: return "ID7";
			}
			return n;
		}

		static void MapButtons(Game g, StringBuilder s)
		{
			Vector3 ptr = g.Map.episodecontroller.pointer.position;
			int near = 0;
			float best = float.MaxValue;
			s.AppendLine("levels (number:stars, L locked):");
			StringBuilder row = new StringBuilder();
			for (int i = 0; i < g.LevelButtons.Length; i++) {
				LevelButton b = g.LevelButtons[i];
				int lit = 0;
				if (b.starParent.activeSelf) foreach (GameObject st in b.stars) if (st.activeSelf) lit++;
				bool locked = b.render.spriteId == g.Map.LockedSprite;
				row.Append((b.number.text + ":" + (locked ? "L" : lit.ToString())).PadLeft(6));
				if (i % 10 == 9 || i == g.LevelButtons.Length - 1) {
					s.AppendLine(row.ToString());
					row.Clear();
				}
				float d = Vector2.Distance(b.transform.position, ptr);
				if (d < best) { best = d; near = i + 1; }
			}
			s.Append("pointer at level ").Append(near);
			int stored = g.ButtonPosition.ButtonPositions[g.ButtonPosition.index].ButtonMapPosition.Count;
			if (g.ButtonPosition.Buttons.Count > 0 || stored > 0)
				s.Append("  editor buttons placed ").Append(g.ButtonPosition.Buttons.Count).Append(", positions stored ").Append(stored);
			s.AppendLine();
		}
	}
}
