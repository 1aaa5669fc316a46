using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One run of the game as the start program joins it: a fresh scene, a temporary preferences file,
// optionally one level file replaced, and the start program's commands.
public sealed class Play : IDisposable
{
	public readonly Game G;
	readonly string dir;
	static readonly string Shipped = Path.Combine(AppContext.BaseDirectory, "Resources");

	public Play(string prefs = "", int level = 0, string levelText = null)
	{
		dir = Directory.CreateTempSubdirectory("match3-").FullName;
		string res = Shipped;
		if (levelText != null) {
			res = Path.Combine(dir, "Resources");
			Directory.CreateDirectory(res);
			foreach (string f in Directory.GetFiles(Shipped)) File.Copy(f, Path.Combine(res, Path.GetFileName(f)));
			File.WriteAllText(Path.Combine(res, "Level" + level.ToString("000") + ".txt"), levelText);
		}
		Resources.Root = res;
		File.WriteAllText(Path.Combine(dir, "prefs.txt"), prefs.Replace(' ', '\n'));
		UnityPurchasing.PayForTest(false);
		G = SceneBuilder.Build(Path.Combine(dir, "prefs.txt"));
		Do("seed 7", "wait 2");
	}

	// Runs start-program commands; a script error or a refused command fails the test.
	public string Do(params string[] lines)
	{
		string answer = null;
		foreach (string l in lines) {
			answer = Commands.Run(G, l);
			Assert.False(answer.StartsWith("error") || answer.Contains("script error"), l + ": " + answer);
		}
		return answer;
	}

	// Home, map, the level's button, the detail popup's play, the goal popup: the level is being played.
	public void Open(int level)
	{
		Do("press play", "wait 2", "press level " + level, "wait 1", "press start", "wait 6");
		Assert.Equal(GameState.PLAYING, GameManager.GetState());
	}

	public IPrimaryProperty Piece(int x, int y) => G.Cell(x, y).primaryproperty;
	public Goal Goal(int i) => G.Gameplay.levelinfo.objective.primary[i];
	public Popup TopPopup => G.Popups.popupstack.Count == 0 ? null : G.Popups.popupstack[^1];
	public string Score => ((tk2dTextMesh)SceneBuilder.Get(G.UI, "score")).text;
	public string Prefs => File.ReadAllText(Path.Combine(dir, "prefs.txt"));

	// A level file: nine rows of nine cells, top row first. A letter is a plain colour (R O P G L B Y K),
	// '.' a random piece, 'c' a placed pink column piece, 'h' a cake holder, '#' an invisible cell; the top row spawns.
	public static string Level(string[] rows, string goals = "{\"color\":\"RED\",\"value\":50}", int limit = 20, (int x, int y, string code)[] layers = null, string more = "")
	{
		var tiles = new List<string>();
		var tokens = new List<int>();
		for (int r = 0; r < 9; r++)
			for (int c = 0; c < 9; c++) {
				char ch = rows[r][c];
				tiles.Add(ch == '#' ? "A" : r == 0 ? "Aw" : "AQ");
				tokens.Add(ch == '#' ? 0 : ch == '.' ? 1 : ch == 'c' ? 25 : ch == 'h' ? 120 : 2 + "ROPGLBYK".IndexOf(ch));
			}
		foreach (var (x, y, code) in layers ?? new (int, int, string)[0]) tiles[(8 - y) * 9 + x] = code;
		return "{\"board\":{\"width\":9,\"height\":9,\"tiles\":[\"" + string.Join("\",\"", tiles) + "\"],"
			+ "\"tokenDistribution\":[{\"colorid\":2,\"value\":1},{\"colorid\":3,\"value\":1},{\"colorid\":4,\"value\":1},{\"colorid\":5,\"value\":1}],"
			+ "\"tokens\":[" + string.Join(",", tokens) + "]" + more + "},"
			+ "\"objective\":{\"primary\":[" + goals + "],\"limit\":" + limit + ",\"stars\":[100,200,300]}}";
	}

	// A board with no run of three: colour (x + 2y) mod 4 of R O P G, with the given cells (x, y, colour) put in.
	public static string[] Board(params (int x, int y, char c)[] cells)
	{
		var rows = new string[9];
		for (int r = 0; r < 9; r++) {
			char[] row = new char[9];
			for (int x = 0; x < 9; x++) row[x] = "ROPG"[(x + 2 * (8 - r)) % 4];
			rows[r] = new string(row);
		}
		foreach (var (x, y, c) in cells) {
			char[] row = rows[8 - y].ToCharArray();
			row[x] = c;
			rows[8 - y] = new string(row);
		}
		return rows;
	}

	// Three colours on the diagonals: no run of three and no swap that makes one.
	public static readonly string[] NoMoveBoard = Enumerable.Range(0, 9).Select(r => string.Concat(Enumerable.Range(0, 9).Select(x => "ROP"[(x + r) % 3]))).ToArray();

	public void Dispose()
	{
		Resources.Root = Shipped;
		Directory.Delete(dir, true);
	}
}
