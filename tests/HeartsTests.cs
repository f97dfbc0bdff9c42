using System;
using System.Linq;
using Xunit;

/// <summary>Hearts spent on a saga stage and refilled, the heart shop, sending hearts, and the inbox.</summary>
public class HeartsTests
{
	const string Panel = "Popup_PopularItem_Prefab(Clone)/ItemDialog/HeartPanel/";

	/// <summary>A new guest on the saga map, or a new Facebook player past the story.</summary>
	static GameHost Map(bool facebook = false)
	{
		var host = Harness.Start();
		foreach (var line in new[] { "wait 2", "tap English", facebook ? "tap Facebook" : "tap Guest", facebook ? "tap Skip" : "tap Saga", "wait 3" }) host.Run(line);
		return host;
	}

	static GameServer.Player Me(GameHost host) { return host.Server.Players.First(p => !p.Npc); }

	/// <summary>The first stage's item popup, with the heart panel filled.</summary>
	static string OpenStage(GameHost host)
	{
		return host.Run("tap Stage1/UIInnerStage(Clone)/StageButton") + host.Run("wait 1");
	}

	[Fact]
	public void StageStartSpendsAHeart_TheTimerRefillsIt()
	{
		var host = Map();
		try
		{
			Assert.Contains(Panel + "timeLabel \"FULL\"", OpenStage(host));
			host.Run("tap Start");
			host.Run("wait 1");
			Assert.Equal("Gameplay", UnityEngine.Application.loadedLevelName);
			Assert.Equal(4, Me(host).Item("heart"));

			// Back on the map, seconds before the next heart: the panel counts down and fetches it.
			host.Run("scene Map");
			host.Server.Now = host.Server.Now.AddSeconds(1790);
			string open = OpenStage(host);
			Assert.Contains(Panel + "subHeartPanel/heart5 sprite item-noheart", open);
			Assert.Contains(Panel + "timeLabel \"0:0", open);
			string refilled = host.Run("wait 12");
			Assert.Contains(Panel + "subHeartPanel/heart5 sprite item-heart", refilled);
			Assert.Contains(Panel + "timeLabel \"FULL\"", refilled);
			Assert.Equal(5, Me(host).Item("heart"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void OutOfHearts_StartOpensTheShop_GemsBuyHearts()
	{
		var host = Map();
		try
		{
			Me(host).Items["heart"] = 0;
			OpenStage(host);
			string shop = host.Run("tap Start");
			Assert.Equal("Map", UnityEngine.Application.loadedLevelName);
			Assert.Contains("BgHeart1Events/buttonPrice [10]", shop);
			Assert.Contains("BgHeart2Events/buttonPrice [30]", shop);

			// 20 gems: too few for unlimited hearts, enough for five.
			host.Run("tap Unlimited hearts");
			Assert.Equal(20, Me(host).Item("gem"));
			string bought = host.Run("tap 5 hearts") + host.Run("wait 1");
			Assert.Equal(10, Me(host).Item("gem"));
			Assert.Equal(5, Me(host).Item("heart"));
			Assert.Contains("- Popup_HeartShopV2_Prefab(Clone)", bought);
			Assert.Contains(Panel + "timeLabel \"FULL\"", bought);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void SendingAHeart_StartsTheCooldown_TheProfileShowsIt()
	{
		var host = Map(true);
		try
		{
			host.Run("tap Send hearts");
			string sent = host.Run("tap Alice Moss");
			Assert.Contains("StageRankingEvents(Clone)/SendHeartEvents [Send] (disabled)", sent);
			Assert.Contains("StageRankingEvents(Clone)/lbTimeLeft \"23:59:59\"", sent);
			Assert.True(Me(host).Sent.ContainsKey("100000000000101:heart"));

			// The last row's avatar (Dara) opens her profile; its send starts her cooldown too.
			Assert.Contains("friendLabel \"Dara Lee\"", host.Run("tap AvatarEvents"));
			string profile = host.Run("tap Send heart");
			Assert.Contains("UserProfileDialogEvents/SendHeartButtonEvents [Send heart] (disabled)", profile);
			Assert.Contains("UserProfileDialogEvents/heartImage sprite no_heart", profile);
			Assert.True(Me(host).Sent.ContainsKey("100000000000104:heart"));
			Assert.Contains("- Popup_UserProfile_Prefab(Clone)/UserProfilePanel", host.Run("tap Close"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void SendButton_OutsideARankingList_LeavesTheScreenFree()
	{
		var host = Map();
		try
		{
			new UnityEngine.GameObject("LoneSend").AddComponent<dfButton>().gameObject.AddComponent<SendHeartEvents>();
			host.Run("frames 1");
			Assert.DoesNotContain("Loading_Manager_Prefab", host.Run("tap LoneSend"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void InboxMessage_IsRedeemedOnce()
	{
		var host = Map(true);
		try
		{
			Assert.Contains("MailBoxHit/MessageBadgeEvents sprite badge", host.Run("show"));
			Assert.Contains("lbMessage \"Alice sent you a heart\"", host.Run("tap Inbox"));
			int alice = Me(host).Inbox.First(m => m.Text == "Alice sent you a heart").Id;
			string redeemed = host.Run("tap Alice sent you a heart");
			Assert.Equal(6, Me(host).Item("heart"));
			Assert.Contains("Popup_SendHeartBack_Prefab(Clone)/SendHeartBackPanel/sendbackLabel \"Send a heart back to your friend?\"", redeemed);
			Assert.DoesNotContain("\"Alice sent you a heart\"", host.Run("show"));

			// The same message again gives nothing.
			Singleton<MessageEngine>.instance.redeemReward(alice, null);
			host.Run("wait 1");
			Assert.Equal(6, Me(host).Item("heart"));
			// No thanks closes the send-back popup only; the inbox lists the rest.
			string declined = host.Run("tap No thanks");
			Assert.Contains("- Popup_SendHeartBack_Prefab(Clone)/SendHeartBackPanel", declined);
			Assert.DoesNotContain("- Popup_MessageHeart_Prefab", declined);
			Assert.Contains("lbMessage \"Chie sent you a heart\"", host.Run("show"));
			Assert.Empty(Me(host).Sent);

			// Read the plain message, accept the rest: Chie's heart only; the badge goes; a heart goes back.
			host.Run("tap Bob says hello");
			Assert.Contains("- MailBoxHit/MessageBadgeEvents", host.Run("tap Accept all"));
			Assert.Equal(7, Me(host).Item("heart"));
			string sent = host.Run("tap Send back");
			Assert.Contains("- Popup_SendHeartBack_Prefab(Clone)/SendHeartBackPanel", sent);
			Assert.DoesNotContain("- Popup_MessageHeart_Prefab", sent);
			Assert.Equal(new[] { "100000000000103:heart" }, Me(host).Sent.Keys);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void AGuestHasNoFriends_SendHeartsOffersTheInvite()
	{
		var host = Map();
		try
		{
			Assert.DoesNotContain("MessageBadgeEvents", host.Run("show"));
			string send = host.Run("tap Send hearts");
			Assert.Contains("inviteFriendPanel/InviteButtonEvents [Invite friends]", send);
			Assert.DoesNotContain("StageRankingEvents(Clone)", send);
			Assert.Empty(Me(host).Inbox);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void AStartTheServerRefuses_LeavesNoLoadingScreenOverTheMap()
	{
		var host = Map();
		try
		{
			OpenStage(host);
			// The hearts went elsewhere: the panel still shows five.
			Me(host).Items["heart"] = 0;
			host.Run("tap Start");
			host.Run("wait 3");
			Assert.Equal("Map", UnityEngine.Application.loadedLevelName);
			Assert.False(LoadingManager.loadingManager != null && LoadingManager.loadingManager.activeSelf);
		}
		finally { host.Stop(); }
	}
}
