/*
 * Tests the map's spin wheel, its paid and video bonus spins, the lucky draw and the map's video
 * offer. Launch logs a guest in, and Me finds that guest's server record by
 * GuestConnect.CustomerId. Sector reads the wheel's rotation to find the sector that won, and
 * StopAndTake stops a running spin, checks that sector against the wheel's rewardID and closes the
 * prize popup. Paid purchases and ad results are set through static flags; the last test restores
 * the ad result in finally.
 */
using System;
using System.Collections.Generic;
using Xunit;
using UnityEngine;

/// <summary>The map's ticket and spin wheel, the bonus spins, the lucky draw and the map's video offer.</summary>
public class WheelTests
{
	static GameHost Launch()
	{
		var host = Harness.Start();
		host.Run("wait 2");
		host.Run("tap English");
		host.Run("tap Guest");
		return host;
	}

	static GameServer.Player Me(GameHost host) { return host.Server.Players.Find(p => p.Id == GuestConnect.CustomerId); }

	static SpinWheelContainer Wheel() { return GameHost.Find("SpinWheelContainer").GetComponent<SpinWheelContainer>(); }

	/// <summary>The sector under the pointer (10° past a sector's start, as the wheel stops).</summary>
	static int Sector()
	{
		// Subtracts 10° from the wheel's angle. With sector starts 0, 60 and 120, an angle of 75°
		// becomes 65°, so the last start below it is 60, at index 1; the index is -1 when no start
		// is lower.
		float z = Wheel().wheelSprite.transform.eulerAngles.z - 10f;
		return Array.FindLastIndex(CommonConfig.SPIN_DEGREE_LIST, start => start < z);
	}

	/// <summary>Stops the running wheel, waits for its prize and takes it; gives the prize's text.</summary>
	static string StopAndTake(GameHost host, out int sector)
	{
		host.Run("tap spinButtonBonus");
		// The wait covers the wheel's slowdown and the prize popup's arrival.
		string prize = host.Run("wait 15");
		sector = Sector();
		// The sector read from the angle must match the reward the wheel itself picked.
		Assert.Equal(Wheel().rewardID, sector);
		host.Run("tap OK");
		return prize;
	}

	[Fact]
	public void MapTicket_SpinsTheWheel_AndEachSpinPaysItsSector()
	{
		var host = Launch();
		try
		{
			// The day's ticket on entering the map, besides the one a new player holds.
			string map = host.Run("tap Saga");
			Assert.Contains("TicketDialog/ticketTextChange \"X1\"", map);
			Assert.Contains("SpinButton/badgeLabel \"2\"", map);
			// Opening the wheel shows both tickets, and the ticket dialog is gone.
			Assert.Contains("SpinWheelContainer/ticketLabel \"2\"", host.Run("tap LetSpinButton"));
			Assert.DoesNotContain("TicketDialog", host.Run("show"));

			for (int spin = 1; spin <= 2; spin++)
			{
				// Items are copied before the spin, so each item's gain can be computed
				// afterwards.
				var before = new Dictionary<string, int>(Me(host).Items);
				host.Run("tap Spin");
				// Each spin takes its ticket at once, leaving 1 after the first spin and 0 after
				// the second.
				Assert.Equal(2 - spin, Me(host).Item("ticket"));
				int sector;
				string prize = StopAndTake(host, out sector);
				if (spin == 1) Assert.Equal(CommonConfig.FIRST_SPIN_INDEX, sector);
				string name = CommonConfig.SPIN_WHEEL_NAME[sector];
				string item = name.StartsWith("gem ") ? "gem" : name;
				// "gem 20" pays 20 gems; any other name pays one of that item.
				int amount = name.StartsWith("gem ") ? int.Parse(name.Substring(4)) : 1;
				// Sector 0 pays nothing and shows the empty prize text instead.
				if (sector > 0)
				{
					Assert.Contains("nameItemLabelEvents \"" + CommonConfig.SPIN_WHEEL_DISPLAY[sector] + " x 1\"", prize);
					Assert.Equal(before.GetValueOrDefault(item) + amount, Me(host).Item(item));
				}
				else Assert.Contains("\"You got nothing!!\"", prize);
				Assert.Contains("SpinWheelContainer/ticketLabel \"" + (2 - spin) + "\"", host.Run("show"));
			}
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void BonusX2OnFirstOpen_UnpaidDoesNothing_PaidSpinsAtX2WithoutATicket()
	{
		var host = Launch();
		try
		{
			host.Run("tap Saga");
			host.Run("tap LetSpinButton");
			Assert.Contains("bonusButtonLabel \"Bonus X2\"", host.Run("show"));

			host.Run("tap Bonus X2");
			Assert.False(Wheel().isPlaySpin);
			// Unpaid, the bonus neither spins nor touches the tickets.
			Assert.Equal(2, Me(host).Item("ticket"));

			AndroidInAppPurchaseManager.SetPaidForTest(true);
			int gems = Me(host).Item("gem");
			Assert.Contains("fruitBonus/bonusLabel \"X2\"", host.Run("tap Bonus X2"));
			Assert.Equal(2, Me(host).Item("ticket"));
			// The paid bonus spins without using a ticket and leaves no stored spin_bonus_2.
			Assert.Equal(0, Me(host).Item("spin_bonus_2"));
			int sector;
			Assert.Contains("\"20 Gems x 2\"", StopAndTake(host, out sector));
			// The doubled prize is 20 gems times 2, which is 40.
			Assert.Equal(gems + 40, Me(host).Item("gem"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void LuckyDraw_AfterEnoughGames_GrantsThePickedBoxsPrizeOnce()
	{
		var host = Launch();
		try
		{
			// Setting the game count to the threshold makes the gift badge show 1.
			PlayerPrefs.SetInt("LuckyDraw", CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT);
			Assert.Contains("btnLuckyDraw/badgeObject/badge \"1\"", host.Run("tap Endless"));
			host.Run("tap Gift");
			var before = new Dictionary<string, int>(Me(host).Items);
			// After Box 2 is picked, Box 1 is disabled. The later tap on Box 1 must not add a
			// second prize, which the count of changed items checks.
			Assert.Contains("giftEvents1 [Box 1] (disabled)", host.Run("tap Box 2"));
			host.Run("tap Box 1");
			string prize = host.Run("wait 3");

			int changed = 0;
			for (int i = 0; i < CommonConfig.LUCKY_DRAW_NAME.Length; i++)
			{
				string name = CommonConfig.LUCKY_DRAW_NAME[i];
				int gained = Me(host).Item(name) - before.GetValueOrDefault(name);
				if (gained == 0) continue;
				changed++;
				Assert.Equal(1, gained);
				Assert.Contains("nameItemLabelEvents \"" + CommonConfig.LUCKY_DRAW_LIST[i] + "\"", prize);
			}
			// Exactly one item rose, by exactly one, and its display name is in the prize text.
			Assert.Equal(1, changed);
			Assert.Equal(0, PlayerPrefs.GetInt("LuckyDraw"));
			host.Run("tap OK");
			Assert.Contains("btnLuckyDraw [Gift] (disabled)", host.Run("show"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void MapVideoOffer_WatchedPaysAGem_AndWaitsItsTimeBeforeShowingAgain()
	{
		var host = Launch();
		try
		{
			// Stars on every stage below DISPLAY_VIDEO_STAGE make the video offer show on the map.
			for (int s = 1; s < CommonConfig.DISPLAY_VIDEO_STAGE; s++) Me(host).Stars[s] = 1;
			Assert.Contains("rainbowPanel/behideCanvas \"Watch a video\"", host.Run("tap Saga"));
			int gems = Me(host).Item("gem");
			Assert.Contains("- Map/ContainerMapSaga/rainbowPanel", host.Run("tap rainbowPanel"));
			Assert.Equal(gems + 1, Me(host).Item("gem"));

			Assert.DoesNotContain("rainbowPanel", host.Run("scene Map"));
			// Moves the stored timestamp back by the reward wait plus 600 seconds, so the wait has
			// passed when the map reloads.
			PlayerPrefs.SetFloat("TIMESTAMP_FOR_SHOW_ADS_MAP_KEY", PlayerPrefs.GetFloat("TIMESTAMP_FOR_SHOW_ADS_MAP_KEY") - CommonConfig.TIME_REWARD_FOR_PLAYVIDEO - 600);
			Assert.Contains("rainbowPanel", host.Run("scene Map"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void BonusVideo_SkippedGivesNoSpin_WatchedSpinsAtX2()
	{
		var host = Launch();
		try
		{
			PlayerPrefs.SetInt("VIDEO_FOR_SPINWHEEL_COUNT_KEY", 1);
			host.Run("tap Saga");
			host.Run("tap LetSpinButton");
			host.Run("tap Spin");
			int sector;
			StopAndTake(host, out sector);
			// With the video count set to 1, the test expects the button to be in spinType 2 after
			// the ticket spin.
			Assert.Equal(2, Wheel().GetComponentInChildren<SpinButton>().spinType);

			UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Skipped;
			host.Run("tap spinButtonBonus");
			host.Run("wait 1");
			Assert.False(Wheel().isPlaySpin);
			// A skipped ad starts no spin and leaves the bonus at 1.
			Assert.Equal(1, Wheel().bonus);

			UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
			host.Run("tap spinButtonBonus");
			host.Run("wait 1");
			Assert.True(Wheel().isPlaySpin);
			// A finished ad starts the spin and raises the bonus to 2.
			Assert.Equal(2, Wheel().bonus);
		}
		finally
		{
			// The ad result is static, so it is reset to Finished for the tests that follow.
			UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
			host.Stop();
		}
	}
}
