using System.Linq;
using DeltaDNA;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// A guest switches to Japanese in the settings, loses a survival game with the review due, writes
	// the review and gets its reward once; the push id reached the server at login.
	[Fact]
	public void ReviewInJapaneseIsRewardedOnce()
	{
		var host = Harness.Start();
		try
		{
			host.Run("tap English");
			host.Run("tap Guest");
			var player = host.Server.Players.Single(p => !p.Npc && p.Token != null);
			Assert.Equal("Android:local-registration-YOUR_GCM_SENDER_ID", player.DeviceToken);
			host.Run("tap Settings");
			host.Run("tap Language");
			host.Run("tap 日本語");
			host.Run("wait 1");
			// As WinSagaEvent marks a review milestone stage.
			PlayerPrefs.SetInt("REVIEW_CHECK_FIRST_TIME", CommonConfig.REVEIW_SHOW_STAGE[0]);
			host.Run("tap Survival");
			host.Run("tap Start");
			Assert.Contains("DetailTextReviewEvents \"ゲームを楽しんでいますか", host.Run("wait 70"));
			int gems = player.Item("gem");
			var output = host.Run("tap Write");
			Assert.Contains("OpenURL: " + CommonConfig.GOOGLE_PLAY_STORE_URL, output);
			Assert.Contains("レビューありがとう！5ジェム", output);
			Assert.Equal(gems + 5, player.Item("gem"));

			// The prompt opened again as GameOver opens it: writing again adds nothing.
			Object.Instantiate(BundleManager.LoadPrefab("Popup_Review_Prefab", "CommonPopup"));
			host.Run("wait 1");
			Assert.DoesNotContain("レビューありがとう", host.Run("tap Write"));
			Assert.Equal(gems + 5, player.Item("gem"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void SettingsMuteGameSound()
	{
		var host = Harness.Start();
		try
		{
			host.Run("tap English");
			host.Run("tap Settings");
			host.Run("tap Music");
			host.Run("tap Sound");
			Assert.True(EffectMuted());
			Assert.Contains("sound BGM_cutscene_01 (muted)", host.Run("scene CutScene"));

			host.Run("scene MainScreen");
			host.Run("tap Settings");
			host.Run("tap Music");
			host.Run("tap Sound");
			Assert.False(EffectMuted());
			var output = host.Run("scene CutScene");
			Assert.Contains("sound BGM_cutscene_01", output);
			Assert.DoesNotContain("(muted)", output);
		}
		finally { host.Stop(); }
	}

	// A sound effect as the game plays one (ContainerRewardEvents.playGiftSound).
	static bool EffectMuted()
	{
		var sound = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/GameSound"))).GetComponent<GameSound>();
		sound.SoundType = CommonConfig.FX_MODE;
		sound.Play = true;
		var source = sound.GetComponent<AudioSource>();
		EngineHost.Frame();
		return source.mute;
	}

	// The first Facebook login plays the story, which reports its start and end, then opens the map;
	// the token exchanged at the login is kept.
	[Fact]
	public void FirstFacebookLoginPlaysCutSceneToMap()
	{
		var host = Harness.Start();
		try
		{
			host.Run("tap English");
			int before = SDK.Events.Count;
			Assert.Contains("scene CutScene", host.Run("tap Facebook"));
			Assert.Contains("scene Map", host.Run("wait 10"));
			var steps = SDK.Events.Skip(before).Select(e => e.Value.Params.TryGetValue("Steps", out var s) ? s : null).ToList();
			Assert.Contains("07. Video started", steps);
			Assert.Contains("08. Video finished", steps);
			Assert.StartsWith("srv-", FBConnect.Token);
		}
		finally { host.Stop(); }
	}
}
