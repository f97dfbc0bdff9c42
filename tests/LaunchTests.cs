using System;
using System.IO;
using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

/// <summary>The launch: language choice and bundles, guest and Facebook login, the back key, the loading overlay.</summary>
public class LaunchTests
{
	[Fact]
	public void NewUser_ChoosesLanguage_LogsInAsGuest_NextRunSkipsThePopup()
	{
		// The folder is built here so the second start below can reuse it.
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		var host = Harness.Start(dir);
		try
		{
			Assert.Equal("DownloadAsset", Application.loadedLevelName);
			Assert.True(TrackController.IS_FUSEBOX_START_SESSION);
			// The analytics session is already started in the boot scene, before any tap.
			Assert.Contains("StartSDK YOUR_UNITY_ANALYTICS_APP_ID", UnityEngine.Cloud.Analytics.UnityAnalytics.Events);
			Assert.Contains("scene MainScreen", host.Run("tap 日本語"));
			Assert.Equal("jp", PlayerPrefs.GetString("DEFAULT_LANGUAGE"));
			Assert.Contains("LoginGroup/btnGuestLogin [Guest]", host.Run("show"));
			Assert.DoesNotContain("ModeGroup", host.Run("show"));

			// Only events raised after this count are searched, so the guest tap must raise a
			// "First login" event that names the guest login.
			int before = SDK.Events.Count;
			host.Run("tap Guest");
			Assert.Contains(SDK.Events.Skip(before), e => e.Key == "First login" && TrackController.PARAM_GUEST.Equals(e.Value.Params["Login"]));
			// Only the player who has logged in holds a token; its id gives the expected
			// "Player<id>" label.
			int id = host.Server.Players.Single(p => p.Token != null).Id;
			string show = host.Run("show");
			Assert.Contains("ModeGroup/btnEndless", show);
			Assert.Contains("PlayerIdLabel \"Player" + id + "\"", show);
			Assert.DoesNotContain("LoginGroup", show);
		}
		finally { host.Stop(); }

		// A second start on the same folder opens the main screen directly, with the stored
		// language.
		host = Harness.Start(dir);
		try
		{
			Assert.Equal("MainScreen", Application.loadedLevelName);
			Assert.Equal("jp", PlayerInfo.CurrentLanguage);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void FacebookLogin_ShowsTheProfile_WithTheExchangedToken()
	{
		var host = Harness.Start();
		try
		{
			host.Run("tap English");
			// The key is set before the login, so the main screen's mode buttons are what the
			// check below finds.
			PlayerPrefs.SetInt(CommonConfig.STORY_ZONE_KEY, 1);
			host.Run("tap Facebook");
			host.Run("wait 1");
			Assert.True(FB.IsLoggedIn);
			// The token starts with "srv-", so it is the one the server gave back, not the one the
			// login returned.
			Assert.StartsWith("srv-", FBConnect.Token);
			string show = host.Run("show");
			// The name shown comes from the server's record for the test user's Facebook id.
			Assert.Contains("FacebookProfile/Username \"" + host.Server.Players.Single(p => p.FbId == FB.TestUserId).Name + "\"", show);
			Assert.Contains("ModeGroup/btnSaga", show);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void BackKey_AsksFirst_ThenQuitsOrGoesBack()
	{
		var host = Harness.Start();
		try
		{
			host.Run("tap English");
			host.Run("tap Guest");
			// On the main screen the back key asks first; answering no leaves the quit
			// unrequested.
			Assert.Contains("dialog Notice: Do you want to quit this application?", host.Run("key escape"));
			host.Run("dialog no");
			Assert.False(EngineHost.QuitRequested);

			host.Run("tap Endless");
			host.Run("tap Start");
			// In an Endless game the back key offers the main menu; a saga game offers the saga
			// map instead, and the map then offers the main menu.
			Assert.Contains("Do you want to go Main Menu?", host.Run("key escape"));
			Assert.Contains("scene MainScreen", host.Run("dialog yes"));

			host.Run("tap Saga");
			host.Run("tap Stage1/UIInnerStage(Clone)/StageButton");
			host.Run("tap Start");
			Assert.Equal("Gameplay", Application.loadedLevelName);
			Assert.Contains("Do you want to go Saga Map?", host.Run("key escape"));
			Assert.Contains("scene Map", host.Run("dialog yes"));
			Assert.Contains("Do you want to go Main Menu?", host.Run("key escape"));
			Assert.Contains("scene MainScreen", host.Run("dialog yes"));

			// Back on the main screen, a yes ends the application.
			host.Run("key escape");
			Assert.Contains("quit", host.Run("dialog yes"));
			Assert.True(EngineHost.QuitRequested);
		}
		finally { host.Stop(); }
	}

	/// <summary>A dialog closed without YES or NO (the back key on a device) lets the back key ask again.</summary>
	[Fact]
	public void BackKey_AsksAgain_AfterADialogIsClosedUnanswered()
	{
		var host = Harness.Start();
		try
		{
			// "dialog close" dismisses the question without an answer; the next back key must ask
			// again in each scene.
			foreach (var line in new[] { "tap English", "tap Guest", "key escape", "dialog close" }) host.Run(line);
			Assert.Contains("Do you want to quit this application?", host.Run("key escape"));
			foreach (var line in new[] { "dialog no", "tap Saga", "key escape", "dialog close" }) host.Run(line);
			Assert.Contains("Do you want to go Main Menu?", host.Run("key escape"));
			foreach (var line in new[] { "dialog no", "tap Stage1/UIInnerStage(Clone)/StageButton", "tap Start", "key escape", "dialog close" }) host.Run(line);
			Assert.Contains("Do you want to go Saga Map?", host.Run("key escape"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void ABundleThatFailsToDownload_IsLeftOut_TheMainScreenOpens()
	{
		var host = Harness.Start();
		try
		{
			// The second bundle's address is pointed at a file that is not there; only that bundle
			// is left out, and the others, such as Sound, still load.
			host.Server.Data["bundles"][1]["url"] = CommonConfig.API_URL.Replace("index.php?", "missing.unity3d");
			Assert.Contains("scene MainScreen", host.Run("tap English"));
			Assert.False(BundleManager.bundleList.ContainsKey("Prefabs_CommonEffect"));
			Assert.True(BundleManager.bundleList.ContainsKey("Sound"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void BundleCheckFails_TheMainScreenStillOpens()
	{
		var host = Harness.Start();
		try
		{
			// With the server stopped, the bundle check fails, yet the language tap still reaches
			// the main screen.
			host.Server.Stop();
			Assert.Contains("scene MainScreen", host.Run("tap English"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void LoadingOverlay_ShowsAndHides_AcrossScenes()
	{
		var host = Harness.Start();
		try
		{
			foreach (string scene in new[] { "DownloadAsset", "MainScreen" })
			{
				// The first pass stays in the boot scene; the tap moves the second pass to the
				// main screen.
				if (Application.loadedLevelName != scene) host.Run("tap English");
				LoadingManager.ShowLoading(true);
				Assert.Contains("Loading_Manager_Prefab(Clone)/BlackBG sprite black2", host.Run("show"));
				LoadingManager.HideLoading();
				Assert.DoesNotContain("Loading_Manager_Prefab", host.Run("show"));
			}
			// Without the flag the overlay uses the brown background instead of black2.
			LoadingManager.ShowLoading();
			Assert.Contains("BlackBG sprite brown", host.Run("show"));
		}
		finally { host.Stop(); }
	}
}
