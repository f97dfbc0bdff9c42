using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Endless and survival games started from the main screen, and the board's merge rules.</summary>
public class PlayTests
{
	static GameHost Start(string mode)
	{
		// A new player in a new process: the game's static login state starts off.
		var host = Harness.Start();
		string log = "";
		foreach (var line in new[] { "tap English", "tap Guest", "tap " + mode, "tap Start" }) log += host.Run(line);
		Assert.True("Gameplay" == Application.loadedLevelName, log);
		return host;
	}

	static GamePlay Game { get { return GameObject.Find("GamePlay").GetComponent<GamePlay>(); } }

	static Grid Board { get { return (Grid)typeof(GamePlay).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); } }

	static string Label(string path) { return GameHost.Find("Popup_GameOver_Prefab(Clone)/" + path + "/ScoreLabel").GetComponent<dfLabel>().Text; }

	/// <summary>Swipes the first of the directions that changes the board until no move is left; each move scores its merges.</summary>
	static int PlayOut(GameHost host, params string[] directions)
	{
		for (int moves = 0; !Game.isGameTerminated() && moves < 2000; moves++)
		{
			int score = Game.score;
			foreach (var d in directions)
			{
				string before = GameHost.Board();
				host.Run("swipe " + d);
				if (GameHost.Board() != before) break;
			}
			int merged = Board.cells.Cast<Tile>().Where(t => t != null && t.MergedFrom != null).Sum(t => t.value);
			Assert.Equal(score + merged, (int)Game.score);
		}
		host.Run("wait 3");
		Assert.True(Game.isGameTerminated());
		return Game.score;
	}

	/// <summary>Puts these rows of values (0 empty) on the board in place of its tiles.</summary>
	static void SetBoard(GameHost host, params int[][] rows)
	{
		var grid = Board;
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 4; y++)
			{
				if (grid.cells[x, y] != null) Object.Destroy(grid.cells[x, y].gameObject);
				grid.cells[x, y] = rows[y][x] == 0 ? null : Game.actuator.instantiateTile(new Position(x, y), rows[y][x]);
			}
		host.Run("wait 1");
	}

	[Fact]
	public void EndlessGamesEndWithTheScoreTheBestAndTheRank()
	{
		var host = Start("Endless");
		try
		{
			Assert.Equal(2, Board.cells.Cast<Tile>().Count(t => t != null));
			int first = PlayOut(host, "up", "right", "left", "down");
			Assert.Equal(first.ToString("n0"), Label("GameOver/CurrentScorePanel"));
			Assert.Equal(first.ToString("n0"), Label("GameOver/HighScorePanel"));
			var player = host.Server.Players.Single(p => !p.Npc && p.Scores.Count > 0);
			Assert.Equal(first, player.Scores.Single().Score);
			Assert.NotNull(Game.scoreManager.NewRank);

			host.Run("tap Play again");
			Assert.Null(GameObject.Find("Popup_GameOver_Prefab(Clone)"));
			host.Run("tap Start");
			int second = PlayOut(host, "down", "left", "right", "up");
			// The second game counts with the level bonus the first one brought.
			int total = second + Game.scoreManager.Bonus;
			Assert.True(Game.scoreManager.Bonus > 0);
			Assert.Equal(total.ToString("n0"), Label("GameOver/CurrentScorePanel"));
			Assert.Equal(System.Math.Max(first, total), Game.scoreManager.BestScore);
			Assert.Equal(Game.scoreManager.BestScore.ToString("n0"), Label("GameOver/HighScorePanel"));
			Assert.Equal(player.Scores.Max(s => s.Score), Game.scoreManager.BestScore);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void SurvivalCountsDownMergesAddTimeAndTheEndComesWithTheTime()
	{
		var host = Start("Survival");
		try
		{
			SetBoard(host, new[] { 0, 0, 2, 2 }, new int[4], new int[4], new int[4]);
			float before = GamePlay.countdown;
			host.Run("swipe left");
			// 17 frames pass; the merge into a new highest 4 adds 4 * 0.02 * 3 seconds.
			Assert.Equal(before - 17 * EngineHost.Step + 0.24f, GamePlay.countdown, 2);
			host.Run("wait " + (GamePlay.countdown - 17).ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.NotNull(GameObject.Find("Character_outmove10_new(Clone)"));
			Assert.False(Game.isGameTerminated());
			host.Run("wait 20");
			Assert.Equal((int)GamePlay.LoseReason.OUT_OF_TIME, Game.loseReason);
			Assert.Equal(((int)Game.score).ToString("n0"), Label("GameOver/CurrentScorePanel"));
			Assert.Contains(host.Server.Players.SelectMany(p => p.Scores), s => s.Mode == CommonConfig.SURVIVAL_MODE);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void ATileMergesOncePerSwipeAndEqualNeighboursMergeTowardTheSwipe()
	{
		var host = Start("Endless");
		try
		{
			var empty = new int[4];
			// 2 2 4 left: 4 4, not 8.
			SetBoard(host, new[] { 2, 2, 4, 0 }, empty, empty, empty);
			host.Run("swipe left");
			Assert.Equal(new[] { 4, 4 }, new[] { Board.cells[0, 0].value, Board.cells[1, 0].value });
			Assert.Equal(4, (int)Game.score);
			// 2 2 2 left: the pair nearest the left wall merges, 4 2.
			SetBoard(host, new[] { 2, 2, 2, 0 }, empty, empty, empty);
			host.Run("swipe left");
			Assert.Equal(new[] { 4, 2 }, new[] { Board.cells[0, 0].value, Board.cells[1, 0].value });
			// 2 2 2 2 right: two merges, 4 4 against the right wall.
			SetBoard(host, new[] { 2, 2, 2, 2 }, empty, empty, empty);
			host.Run("swipe right");
			Assert.Equal(new[] { 4, 4 }, new[] { Board.cells[2, 0].value, Board.cells[3, 0].value });
			// A column 2 2 2 down: 4 at the bottom, 2 above it.
			SetBoard(host, new[] { 0, 2, 0, 0 }, new[] { 0, 2, 0, 0 }, new[] { 0, 2, 0, 0 }, empty);
			host.Run("swipe down");
			Assert.Equal(new[] { 2, 4 }, new[] { Board.cells[1, 2].value, Board.cells[1, 3].value });
			Assert.Equal(4 + 4 + 8 + 4, (int)Game.score);
		}
		finally { host.Stop(); }
	}
}
