/*
 * Plays saga stages through a host that takes text commands such as tap, swipe, wait, show and
 * tile, and returns the UI output as text. Each test checks that output against the server's
 * player record and the game's static state. Login leaves a guest on the main screen. Stage goes
 * on from there straight into a stage's gameplay scene, and Step rewrites the board through
 * GamePlay's private grid and then swipes, so each goal rule can be tested on a hand-made board.
 * Every test stops its host in finally, so a failed assert still shuts the host down.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Saga mode: a stage won and one lost from the map, the goal and fail rules, the island unlock.</summary>
public class SagaTests
{
	/// <summary>
	/// Appended to "StageN" to form a stage button's path, both for taps and for matching its image
	/// line in the map output.
	/// </summary>
	const string Button = "/UIInnerStage(Clone)/StageButton";

	/// <summary>
	/// Each test builds its own host and must Stop it; the taps pick English and then a guest
	/// login.
	/// </summary>
	static GameHost Login()
	{
		var host = Harness.Start();
		host.Run("tap English");
		host.Run("tap Guest");
		return host;
	}

	/// <summary>
	/// First throws when no player lacks the Npc flag, so this is only valid after login.
	/// </summary>
	static GameServer.Player Me(GameHost host) { return host.Server.Players.First(p => !p.Npc); }

	[Fact]
	public void StageOneIsWonFromTheMapAndNextOpensStageTwo()
	{
		var host = Login();
		try
		{
			string saga = host.Run("tap Saga");
			Assert.Contains("Stage1" + Button + " image stage_active", saga);
			Assert.Contains("MapSagaPanel/Cloud(Clone)/CloudBackgroundHandle image coming_soon", saga);
			host.Run("tap Stage1" + Button);
			string start = host.Run("tap Start");
			// Stage 1's goal is a score of 100 counted in moves, and the label starts at 0.
			Assert.Contains("CheckScoreInMove_Prefab(Clone)/lbCriteria \"0/100\"", start);
			Assert.Contains("Saga_Prefab(Clone)/BGSagaEvents texture BG-sea", start);
			// The tutorial prompt comes before play, and Skip closes it.
			Assert.Contains("Swipe right", host.Run("show"));
			host.Run("tap Skip");
			// Down and left by turns into a corner, right or up only when neither moves.
			string played = "";
			// played collects every swipe's output so the end marker and score label can be
			// searched together; the 30-round cap ends the loop if the game never shows "(ended)".
			for (int i = 0; i < 30 && !played.Contains("(ended)"); i++)
				foreach (var way in i % 2 == 0 ? new[] { "down", "left", "right", "up" } : new[] { "left", "down", "right", "up" })
				{
					var moved = host.Run("swipe " + way);
					played += moved;
					// A swipe that changes nothing has no "moves " in its output, so the next
					// direction is tried; the first one that moves ends the round.
					if (moved.Contains("moves ")) break;
				}
			// Contains passes if this label appeared at any point in the accumulated output, not
			// only at the end.
			Assert.Contains("lbCriteria \"8/100\"", played);
			// The wait lets the win popup and its star effect appear before show prints the scene.
			host.Run("wait 5");
			var end = host.Run("show");
			Assert.Contains("PopupWin/star1Sprite/FXstargame(Clone) sprite star", end);
			Assert.DoesNotContain("PopupLose", end);
			// The star is kept on the server record, while the tutorial flag lives only in
			// PlayerPrefs.
			Assert.Equal(1, Me(host).Stars[1]);
			Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_Stage_1"));

			// Next returns to the map: stage 1 is passed with exactly one star, stage 2 is active
			// with its booster picker open, and the static StageEngine.stage now holds 2.
			var map = host.Run("tap Next");
			Assert.Contains("Stage1" + Button + " image stage_passed", map);
			Assert.Contains("Stage1" + Button + "/star1 image star", map);
			Assert.DoesNotContain("Stage1" + Button + "/star2", map);
			Assert.Contains("Stage2" + Button + " image stage_active", map);
			Assert.Contains("Popup_PopularItem_Prefab(Clone)/ItemDialog/btnStoreStart [Start]", map);
			Assert.Equal(2, StageEngine.stage);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void TimeRunningOutLosesStageThreeWithTheContinueOffer()
	{
		var host = Login();
		try
		{
			// Stars for stages 1 and 2 are written straight into the server record, so stage 3
			// opens on the map without playing them.
			Me(host).Stars[1] = Me(host).Stars[2] = 1;
			host.Run("tap Saga");
			host.Run("tap Stage3" + Button);
			Assert.Contains("CheckTimeCount/lbCriteria \"01:30\"", host.Run("tap Start"));
			// The 01:30 limit is 90 seconds, so waiting 91 seconds runs one second past it.
			var end = host.Run("wait 91");
			Assert.Contains("(ended)", end);
			Assert.Contains("PopupLose/btnBuyItem [Continue]", end);
			Assert.DoesNotContain("PopupWin", end);
			Assert.False(Me(host).Stars.ContainsKey(3));
			Assert.Equal(1, Me(host).Losses);
			// SAGA_FAIL is a string constant, so it is parsed before being compared with the int
			// checkAds.
			Assert.Equal(int.Parse(TrackController.SAGA_FAIL), TrackController.checkAds);
			Assert.Contains("Stage3" + Button + " image stage_active", host.Run("tap Map"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void ContinueOnATimedStageBuysExtraTimeAndPlayGoesOn()
	{
		var host = Login();
		try
		{
			Me(host).Stars[1] = Me(host).Stars[2] = 1;
			host.Run("tap Saga");
			host.Run("tap Stage3" + Button);
			host.Run("tap Start");
			host.Run("wait 91");
			// The gem count is read after the loss, so the difference isolates the cost of
			// Continue: 8 gems.
			int gems = Me(host).Items["gem"];
			host.Run("tap Continue");
			host.Run("wait 2");
			Assert.Equal(gems - 8, Me(host).Items["gem"]);
			// After 2 of the waited seconds the static countdown is still above 10, which only
			// holds if time was added.
			Assert.True(GamePlay.countdown > 10);
			Assert.Null(GameObject.Find("Popup_GameOver_Saga_Prefab(Clone)"));
			// Both swipes' outputs are joined, so neither swipe may end the game.
			Assert.DoesNotContain("(ended)", host.Run("swipe left") + host.Run("swipe down"));
		}
		finally { host.Stop(); }
	}

	// Each case: a stage, then steps "x,y,value[*] ...|direction" (the board before a swipe, * a star
	// tile) or "moves N"; the stage is won only by its last step.
	[Theory]
	[InlineData(1, "0,0,64 1,0,64|left")]
	[InlineData(2, "0,0,16 1,0,16|left", "0,0,32 1,0,32|left")]
	[InlineData(3, "0,0,256 1,0,256|left")]
	[InlineData(4, "0,0,64 1,0,64|left")]
	[InlineData(5, "1,0,8 1,1,8|left", "1,0,8 1,1,8 2,2,4 3,2,4|left")]
	[InlineData(6, "0,0,2 1,0,2 0,1,4 1,1,4|left", "0,0,2 1,0,2 0,1,4 1,1,4|left", "0,0,2 1,0,2 0,1,4 1,1,4|left")]
	[InlineData(7, "0,0,2 1,0,2|left", "0,0,4 1,0,4|left", "0,0,8 1,0,8|left", "0,0,2 1,0,2|left", "0,0,4 1,0,4|left", "0,0,8 1,0,8|left")]
	[InlineData(8, "1,0,2*|left", "3,2,2*|down")]
	[InlineData(9, "1,0,16* 3,0,8|left", "0,0,16* 1,0,16|left")]
	[InlineData(10, "0,1,2 1,1,16 3,3,2|left", "0,1,2 1,1,16 0,2,4 1,2,8 2,2,16 3,3,2|left")]
	[InlineData(11, "0,3,2 1,3,2|left", "0,3,2 1,3,2|left", "2,0,2 3,0,2|right", "2,0,2 3,0,2|right")]
	[InlineData(12, "2,0,2 2,1,2 2,3,64 2,4,128|down", "2,0,2 2,1,2 2,3,64 2,4,128|down")]
	public void EachGoalRuleWinsOnlyWhenItsGoalIsReached(int stage, params string[] steps)
	{
		// IsWin is nullable: null means the game is still undecided. Checking it before every step
		// proves that only the last step wins.
		var host = Stage(stage);
		try
		{
			for (int i = 0; i < steps.Length; i++)
			{
				Assert.Null(Score().IsWin);
				Step(host, steps[i]);
			}
			Assert.True(Score().IsWin);
		}
		finally { host.Stop(); }
	}

	// A guest who wins stage 5 is offered Facebook; its button logs in and links the guest's account.
	[Fact]
	public void AGuestWinningStageFiveConnectsFacebookFromThePopup()
	{
		var host = Stage(5);
		try
		{
			Step(host, "1,0,8 1,1,8|left");
			Step(host, "1,0,8 1,1,8 2,2,4 3,2,4|left");
			// The wait lets the win lead into the Facebook popup; a "+ " line reports an object
			// that has just appeared.
			Assert.Contains("+ Popup_ConnectFB_Prefab(Clone)/btnFacebookLogin [Facebook]", host.Run("wait 5"));
			host.Run("tap Facebook");
			Assert.True(FB.IsLoggedIn);
			Assert.Equal(FB.TestUserId, Me(host).FbId);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void TheLastMoveOfTheLimitLoses()
	{
		var host = Stage(1);
		try
		{
			// Setting moveCount to 29 makes the next swipe the last one the limit allows.
			Step(host, "moves 29");
			// A 2 beside a 4 cannot merge, so this swipe moves tiles but scores nothing toward the
			// goal.
			Step(host, "1,0,2 2,0,4|left");
			// IsWin is false here, not null: the game is decided as lost, and loseReason is
			// compared as an int.
			Assert.False(Score().IsWin);
			Assert.Equal((int) GamePlay.LoseReason.OUT_OF_MOVE, GameObject.Find("GamePlay").GetComponent<GamePlay>().loseReason);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void StageFiveCageOpensAtAgeZero_TheFruitStaysAndMovesOn()
	{
		var host = Stage(5);
		try
		{
			// Single throws unless stage 5 has exactly one UNMOVABLE tile. Setting its age to 1
			// means one more move brings it to zero.
			Object.FindObjectsOfType<Tile>().Single(t => t.Type == (int) Tile.TileType.UNMOVABLE).age = 1;
			var gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
			// A plain 2 is placed at column 3, row 1, in the caged tile's row, through the private
			// grid.
			Board(gamePlay).insertTile(gamePlay.actuator.instantiateTile(new Position(3, 1), 2, 1, false));
			Assert.Contains("     .    2#     .     2\n", host.Run("show"));
			// Once the cage opens, the caged 2 stays in its column and the free 2 merges into it
			// as a 4; the next down swipe carries that 4 on.
			Assert.Contains("     .     4     .     .\n", host.Run("swipe left"));
			Assert.Contains("     8     4", host.Run("swipe down"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void GemsUnlockTheNextIslandOnlyWhenTheServerHasThem()
	{
		var host = Login();
		try
		{
			const string gate = "Gate2/UIInnerZone(Clone)/BoxGate";
			Assert.Contains(gate + " image gate_locked", host.Run("tap Saga"));
			var popup = host.Run("tap " + gate);
			// The unlock costs 20 gems, and the star condition shows 0 of 9 unmet.
			Assert.Contains("priceLabel \"20\"", popup);
			Assert.Contains("[ ] star 0/9", popup);
			Me(host).Items["gem"] = 5;
			// With 5 gems, below the price, an error popup opens, no zone is added and no gems are
			// taken.
			Assert.Contains("+ Popup_GemError_Prefab(Clone)", host.Run("tap Unlock"));
			Assert.DoesNotContain(2, Me(host).Zones);
			Assert.Equal(5, Me(host).Items["gem"]);

			Me(host).Items["gem"] = 25;
			var map = host.Run("tap Unlock");
			Assert.Contains(2, Me(host).Zones);
			// 25 gems minus the price of 20 leaves 5.
			Assert.Equal(5, Me(host).Items["gem"]);
			Assert.Contains(gate + " image gate_open", map);
			// An open gate no longer leads to the unlock popup.
			Assert.DoesNotContain("Popup_UnlockIsland_Prefab", host.Run("tap " + gate));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void StageFourTutorialTeachesSmashInThePickerThenOnItsTileOnly()
	{
		var host = Login();
		try
		{
			Me(host).Stars[1] = Me(host).Stars[2] = Me(host).Stars[3] = 1;
			host.Run("tap Saga");
			Assert.Contains("+ Item_Tutorial_Prefab(Clone)", host.Run("tap Stage4" + Button));
			host.Run("tap ItemDialog/SelectItem2");
			// The trailing newline proves nothing follows the Start label, so the button is not
			// marked disabled.
			Assert.Contains("btnStoreStart [Start]\n", host.Run("tap ItemDialog/SelectItem3"));
			Assert.Contains("+ Game_Tutorial_Prefab(Clone)/pointer", host.Run("tap Start"));
			Assert.Contains("lbHint \"Smash removes one fruit.\"", host.Run("tap Saga_Prefab(Clone)/ItemBar/UseItem1"));
			// A tile other than the one the tutorial points at is refused with Oops, while tile 2
			// 2 is smashed and the board prints without it.
			Assert.Contains("Oops!", host.Run("tile 0 0"));
			Assert.Contains("     2     .     .     .\n     .     .     .     .\n     .     .     .     .\n", host.Run("tile 2 2"));
			Assert.Contains("- Game_Tutorial_Prefab(Clone)\n", host.Run("wait 3"));
			// Past the tutorial's last step, on the stage not yet won, a booster lights the free tiles.
			host.Run("tap Saga_Prefab(Clone)/ItemBar/UseItem2");
			// Assert.Single requires exactly one object tagged ChooseAnimation.
			Assert.Single(GameObject.FindGameObjectsWithTag("ChooseAnimation"));
		}
		finally { host.Stop(); }
	}

	/// <summary>A logged-in player from the map in a saga stage's game (no boosters, tutorial seen).</summary>
	static GameHost Stage(int stage)
	{
		// The order matters: the map loads first, then the tutorial flag is set so the stage opens
		// without it, and the item list is reset. retrieveStage loads Gameplay in its callback,
		// and the wait gives the scene a frame to load before any GameObject.Find.
		var host = Login();
		host.Run("tap Saga");
		PlayerPrefs.SetInt("Tutorial_Stage_" + stage, 1);
		GamePlay.initItemList();
		Singleton<StageEngine>.instance.retrieveStage(stage, () => Application.LoadLevel("Gameplay"));
		host.Run("wait 1");
		return host;
	}

	/// <summary>
	/// Reads GamePlay's private instance field grid by reflection; if the field is renamed,
	/// GetField returns null and GetValue then throws.
	/// </summary>
	static Grid Board(GamePlay gamePlay) { return (Grid) typeof(GamePlay).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(gamePlay); }

	static ScoreManager Score() { return GameObject.Find("GamePlay").GetComponent<ScoreManager>(); }

	/// <summary>Lays out the board (treasures stay) and swipes, or sets the moves made so far.</summary>
	static void Step(GameHost host, string step)
	{
		// Substring(6) skips "moves "; this sets the static count without swiping.
		if (step.StartsWith("moves ")) { GamePlay.moveCount = int.Parse(step.Substring(6)); return; }
		var gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
		var grid = Board(gamePlay);
		// ToList copies the tiles before any are removed, so the grid is not changed while it is
		// being enumerated; tiles in blockTileList stay in place.
		foreach (var tile in grid.cells.Cast<Tile>().Where(t => t != null && !GamePlay.blockTileList.Contains(t)).ToList())
		{
			grid.removeTile(tile);
			Object.Destroy(tile.gameObject);
		}
		var parts = step.Split('|');
		foreach (var cell in parts[0].Split(' '))
		{
			// "1,0,16*" loses its star, splits, and parses to [1, 0, 16]; the star flag is read
			// from the original cell text.
			var v = cell.TrimEnd('*').Split(',').Select(int.Parse).ToArray();
			grid.insertTile(gamePlay.actuator.instantiateTile(new Position(v[0], v[1]), v[2], 1, cell.EndsWith("*")));
		}
		host.Run("swipe " + parts[1]);
	}
}
