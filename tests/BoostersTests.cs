/*
 * Tests the booster picker, each in-game booster, the continue offer of a lost game and item
 * grants by driving the game through GameHost text commands such as tap, swipe, tile and wait.
 * Each test opens a guest session at a mode's picker with Open, picks boosters and starts the game
 * with Play, then checks the server's player record and the board. The board is read by reflection
 * from GamePlay's private grid, while shared static state such as GamePlay.itemList, itemCount and
 * moveCount is read directly. Every test stops its host in a finally block, so a failed assertion
 * still shuts the host down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The booster picker, the eight boosters in a game, and the continue offer of a lost game.</summary>
public class BoostersTests
{
	/// <summary>A new guest (given these server items) at the picker of the mode.</summary>
	static GameHost Open(string mode, Action<GameServer.Player> give = null)
	{
		var host = Harness.Start();
		host.Run("tap English");
		host.Run("tap Guest");
		// give runs after the guest login and before the mode is tapped, so the server items it
		// changes are in place before the picker opens.
		if (give != null) give(Player(host));
		host.Run("tap " + mode);
		return host;
	}

	static void Play(GameHost host, params string[] picks)
	{
		foreach (var pick in picks) host.Run("tap " + pick);
		host.Run("tap btnStoreStart");
		// A start that the game refuses, for example when the gem shop opens instead, leaves the
		// scene unchanged and fails here.
		Assert.Equal("Gameplay", Application.loadedLevelName);
	}

	/// <summary>
	/// Single throws unless exactly one non-NPC player exists, so a second login would fail every
	/// helper that uses this.
	/// </summary>
	static GameServer.Player Player(GameHost host) { return host.Server.Players.Single(p => !p.Npc); }

	static GamePlay Game { get { return GameObject.Find("GamePlay").GetComponent<GamePlay>(); } }

	/// <summary>
	/// Reaches GamePlay's private field grid by name; renaming that field breaks Cells and every
	/// helper built on it.
	/// </summary>
	static Tile[,] Cells { get { return ((Grid)typeof(GamePlay).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game)).cells; } }

	static List<Tile> Tiles() { return Cells.Cast<Tile>().Where(t => t != null).ToList(); }

	/// <summary>
	/// Cast walks the 4x4 array with x outer and y inner, giving 0 for empty cells; comparing two
	/// such strings checks the whole board at once.
	/// </summary>
	static string Values() { return string.Join(",", Cells.Cast<Tile>().Select(t => t == null ? 0 : t.value)); }

	/// <summary>The in-game button of the item, tapped, then the board cells "x y" it asks for.</summary>
	static UseItemButton Button(string item)
	{
		int id = CommonConfig.ITEM_LIST.Single(kv => kv.Value == item).Key;
		// Button names are 1-based slots of itemList: an item whose id sits at index 2 is
		// ItemBar/UseItem3; an item not picked gives index -1 and so UseItem0.
		return GameHost.Find("ItemBar/UseItem" + (Array.IndexOf(GamePlay.itemList, id) + 1)).GetComponent<UseItemButton>();
	}

	static void Use(GameHost host, string item, params string[] cells)
	{
		host.Run("tap " + Button(item).name);
		foreach (var cell in cells) host.Run("tile " + cell);
		host.Run("wait 1");
	}

	/// <summary>Puts these rows of values (0 empty) on the board in place of its tiles.</summary>
	static void SetBoard(GameHost host, params int[][] rows)
	{
		// rows[y][x] makes each inner array one board row, so rows[0] = {2, 2, 4, 0} puts 2 at
		// [0,0], 2 at [1,0] and 4 at [2,0].
		for (int x = 0; x < 4; x++)
			for (int y = 0; y < 4; y++)
			{
				// Destroy only queues the old tile, so the cell is replaced at once and the wait
				// below lets the queue be processed.
				if (Cells[x, y] != null) UnityEngine.Object.Destroy(Cells[x, y].gameObject);
				Cells[x, y] = rows[y][x] == 0 ? null : Game.actuator.instantiateTile(new Position(x, y), rows[y][x]);
			}
		host.Run("wait 1");
	}

	static void SwipeUntilMoved(GameHost host)
	{
		int moves = GamePlay.moveCount;
		foreach (var d in new[] { "up", "left", "right", "down" })
			if (GamePlay.moveCount == moves) host.Run("swipe " + d);
		host.Run("wait 1");
		Assert.Equal(moves + 1, GamePlay.moveCount);
	}

	static string Price { get { return GameHost.Find("btnBuyItem/pricePanel/Price").GetComponent<dfLabel>().Text; } }

	[Fact]
	public void ThePickerTogglesOwnedItemsReservesGemsForOthersAndTheStartChargesThemOnce()
	{
		var host = Open("Endless");
		try
		{
			var info = Singleton<PlayerInfo>.instance;
			host.Run("tap SelectItem1");
			// Picking the owned undo puts its id 1 in the first slot and takes it off the player's
			// count; the second tap gives it back.
			Assert.Equal(new[] { 1, 0, 0, 0, 0 }, GamePlay.itemList);
			Assert.Equal(0, info.PlayerItem["undo"]);
			host.Run("tap SelectItem1");
			Assert.Equal(new[] { 0, 0, 0, 0, 0 }, GamePlay.itemList);
			Assert.Equal(1, info.PlayerItem["undo"]);
			Assert.False(info.useItemList.ContainsKey("undo"));
			// x2 (6 gems) and 4-8 (5) are not owned: their prices are reserved.
			host.Run("tap SelectItem4");
			host.Run("tap SelectItem8");
			Assert.Equal(11, Item.GemsAmount);
			Play(host, "SelectItem1");
			var player = Player(host);
			// The guest starts with 20 gems and the start charges the 11 reserved gems once: 20 -
			// 11 = 9.
			Assert.Equal(20 - 11, player.Item("gem"));
			Assert.Equal(0, player.Item("undo"));
			// 4-8 was used by itself at the start: no 2 among the first fruits.
			Assert.Equal(0, GamePlay.itemCount["4-8"]);
			Assert.DoesNotContain(Tiles(), t => t.value == 2);

			// The next picker reserves nothing yet; what the 9 gems can't cover opens the gem shop.
			host.Run("tap btnPause");
			host.Run("tap Home");
			host.Run("tap Endless");
			Assert.Equal(0, Item.GemsAmount);
			host.Run("tap SelectItem6");
			Assert.Null(GameObject.Find("Popup_GemError_Prefab(Clone)"));
			// SelectItem6 reserves 5 of the 9 gems; x2 needs 6, more than the 4 left, so the gem
			// shop opens and x2 stays out of itemList.
			host.Run("tap SelectItem4");
			Assert.NotNull(GameObject.Find("Popup_GemError_Prefab(Clone)"));
			Assert.Equal(new[] { 6, 0, 0, 0, 0 }, GamePlay.itemList);
			Play(host);
			Assert.Equal(9 - 5, player.Item("gem"));

			// The saga picker marks the most used booster of a class popular, the others recommended.
			host.Run("tap btnPause");
			host.Run("tap Home");
			host.Run("tap Saga");
			// Run returns the text the command shows, which includes each label's path and text.
			string picker = host.Run("tap Stage1/UIInnerStage(Clone)/StageButton");
			Assert.Contains("SelectItem1/nameSpacialLabel \"Popular\"", picker);
			Assert.Contains("SelectItem2/nameSpacialLabel \"Recommend\"", picker);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void SmashRemovesATileUndoTakesBackAMoveSwapExchangesTwoAndX2DoublesTheScore()
	{
		var host = Open("Endless");
		try
		{
			Play(host, "SelectItem1", "SelectItem2", "SelectItem3", "SelectItem4");
			// Undo needs a saved move; smash needs more than one tile.
			Assert.False(Button("undo").isAvailable);
			var first = Tiles()[0];
			// With only the two starting tiles, smashing one leaves a single tile, and smash then
			// becomes unavailable.
			Use(host, "smash", first.x + " " + first.y);
			Assert.Single(Tiles());
			Assert.Null(Cells[first.x, first.y]);
			Assert.Equal(2, GamePlay.itemCount["smash"]);
			Assert.False(Button("smash").isAvailable);

			string before = Values();
			SwipeUntilMoved(host);
			Assert.True(Button("undo").isAvailable);
			Use(host, "undo");
			Assert.Equal(before, Values());
			Assert.Equal(2, GamePlay.itemCount["undo"]);

			SetBoard(host, new[] { 2, 2, 4, 0 }, new int[4], new int[4], new int[4]);
			// Swapping [0,0] and [2,0] turns the row 2, 2, 4 into 4, 2, 2.
			Use(host, "swap", "0 0", "2 0");
			Assert.Equal(new[] { 4, 2, 2 }, new[] { Cells[0, 0].value, Cells[1, 0].value, Cells[2, 0].value });
			Assert.Equal(0, GamePlay.itemCount["swap"]);

			Use(host, "x2");
			int score = Game.score;
			host.Run("swipe right");
			// Swiping 4, 2, 2 right merges the two 2s into a 4, which scores 4; with x2 active it
			// scores 8.
			Assert.Equal(score + 2 * 4, (int)Game.score);
			Assert.Equal(0, GamePlay.itemCount["x2"]);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void FixHoldsATileForAMoveFlyMovesOneToAnEmptyCellAndExpx2DoublesTheExperience()
	{
		var host = Open("Endless");
		try
		{
			Play(host, "SelectItem5", "SelectItem6", "SelectItem7");
			Assert.Equal(20 - 3 - 5 - 6, Player(host).Item("gem"));
			Assert.Equal(0, GamePlay.itemCount["expx2"]);

			SetBoard(host, new[] { 2, 0, 0, 0 }, new int[4], new int[4], new[] { 4, 4, 0, 0 });
			Use(host, "fix", "0 0");
			Assert.True(Cells[0, 0].IsLock);
			// The locked 2 at [0,0] stays put on the swipe right while the last row's 4 and 4
			// merge into an 8 at [3,3], and the lock ends after that one move.
			host.Run("swipe right");
			Assert.Equal(2, Cells[0, 0].value);
			Assert.Equal(8, Cells[3, 3].value);
			Assert.False(Cells[0, 0].IsLock);

			// Cells are scanned with x = i % 4 and y = i / 4, so the first empty cell of the top
			// row is found first.
			var empty = Enumerable.Range(0, 16).Select(i => new Position(i % 4, i / 4)).First(p => Cells[p.x, p.y] == null);
			Use(host, "fly", "3 3", empty.x + " " + empty.y);
			Assert.Null(Cells[3, 3]);
			Assert.Equal(8, Cells[empty.x, empty.y].value);

			// A last move fills the board with nothing left to merge: the game's experience counts twice.
			SetBoard(host, new[] { 2, 4, 2, 4 }, new[] { 4, 2, 4, 2 }, new[] { 64, 128, 64, 128 }, new[] { 8, 16, 32, 0 });
			int exp = Game.scoreManager.Exp;
			Assert.True(exp > 0);
			host.Run("swipe right");
			host.Run("wait 3");
			Assert.True(Game.isGameTerminated());
			Assert.Equal(2 * exp, Player(host).Exp);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void ALostEndlessGameIsRevivedForItsGemPriceGivesAFreeBoosterAndPlaysOn()
	{
		var host = Open("Endless");
		try
		{
			Play(host);
			// The five directions are cycled for up to 2000 swipes, enough for a random board to
			// fill and end the game.
			for (int i = 0; i < 2000 && !Game.isGameTerminated(); i++) host.Run("swipe " + new[] { "up", "left", "up", "right", "down" }[i % 5]);
			host.Run("wait 3");
			Assert.True(Game.isGameTerminated());
			Assert.True(GameHost.Find("btnBuyItem").GetComponent<dfControl>().IsVisible);
			Assert.Equal("10", Price);
			int gems = Player(host).Item("gem"), tiles = Tiles().Count;
			Assert.NotNull(GameObject.Find("Popup_LevelUp_Prefab(Clone)"));

			host.Run("tap btnBuyItem");
			host.Run("wait 3");
			Assert.DoesNotContain("Popup_", host.Run("show"));
			Assert.Equal(gems - 10, Player(host).Item("gem"));
			Assert.Equal(0, Player(host).Item("revive"));
			Assert.Null(GameObject.Find("Popup_GameOver_Prefab(Clone)"));
			Assert.False(Game.isGameTerminated());
			// The revive clears some tiles and puts a free booster into one of the first three
			// slots.
			Assert.True(Tiles().Count < tiles);
			Assert.Contains(GamePlay.itemList.Take(3), id => id != 0);
			SwipeUntilMoved(host);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void AnOwnedExtraTimeIsUsedWithoutGemsAndShortOfGemsTheGemShopOpens()
	{
		var host = Open("Survival", p => p.Items["extra_time"] = 1);
		try
		{
			Play(host);
			SetBoard(host, new[] { 2, 2, 0, 0 }, new int[4], new int[4], new int[4]);
			host.Run("swipe left");
			// The long wait lets the survival countdown run out after the only move.
			host.Run("wait 200");
			Assert.True(Game.isGameTerminated());
			// An owned extra time shows Use instead of a gem price, and using it leaves the 20
			// gems untouched.
			Assert.Equal("Use", Price);
			var player = Player(host);
			host.Run("tap btnBuyItem");
			host.Run("wait 2");
			Assert.Equal(0, player.Item("extra_time"));
			Assert.Equal(20, player.Item("gem"));
			Assert.True(GamePlay.countdown > 10);
			Assert.False(Game.isGameTerminated());
			SwipeUntilMoved(host);

			host.Run("wait 200");
			Assert.Equal("8", Price);
			player.Items["gem"] = 5;
			host.Run("tap btnBuyItem");
			// With 5 gems against a price of 8, the gem shop opens, nothing is charged and the
			// game stays over.
			Assert.NotNull(GameObject.Find("Popup_GemError_Prefab(Clone)"));
			Assert.Equal(5, player.Item("gem"));
			Assert.True(Game.isGameTerminated());
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void ItemRequestsSentTogetherEachAnswerTheirOwnCaller_ARefusedGrantTooWithItsError()
	{
		var host = Open("Endless");
		try
		{
			string undo = null, smash = null, refused = null;
			var engine = Singleton<ItemEngine>.instance;
			engine.addItem("undo", 1, (name, amount, error) => undo = name + " " + amount);
			engine.addItem("smash", 2, (name, amount, error) => smash = name + " " + amount);
			engine.addItem("no_such_item", 1, (name, amount, error) => refused = error);
			// All three requests are sent before a single wait; each callback gets the new total,
			// so undo 2 is the guest's one undo plus one and smash 3 is one smash plus two.
			host.Run("wait 1");
			Assert.Equal("undo 2", undo);
			Assert.Equal("smash 3", smash);
			Assert.Equal("cannot add", refused);
		}
		finally { host.Stop(); }
	}
}
