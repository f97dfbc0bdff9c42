/*
 * Tests the ranking popups, survival results, shares and invites through the host's text commands.
 * Ranking starts a new player, waits, and taps the ranking entry, returning that popup's output.
 * Me finds the server record by the Facebook test user id, so it only works after that login.
 * Survival sets GamePlay's score after Start and then waits past the game's end. FriendRows reads
 * each row of the friend ranking as "name rank frame", which lets whole orderings be compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>A new player past the language choice whose first tap on Ranking logs in with Facebook.</summary>
	static GameHost Ranking(out string popup)
	{
		var host = Harness.Start();
		host.Run("tap English");
		host.Run("wait 3");
		popup = host.Run("tap RankingHit");
		return host;
	}

	/// <summary>
	/// Find returns null when no player has the test Facebook id.
	/// </summary>
	static GameServer.Player Me(GameHost host) { return host.Server.Players.Find(p => p.FbId == FB.TestUserId); }

	/// <summary>A survival game that ends on time with the given score; gives the end screen's output.</summary>
	static string Survival(GameHost host, int score)
	{
		host.Run("tap btnSurvival");
		host.Run("tap Start");
		// The score is set after the game starts and before it ends, so it becomes the final
		// result.
		GameObject.Find("GamePlay").GetComponent<GamePlay>().score = score;
		return host.Run("wait 65");
	}

	/// <summary>The rows of the friend ranking: name, rank and frame.</summary>
	static string[] FriendRows()
	{
		// Rows come in the order GetComponentsInChildren returns the frames under the first object
		// tagged PopupFriendRank.
		return GameObject.FindGameObjectWithTag("PopupFriendRank").GetComponentsInChildren<RankingFrame>()
			.Select(f => f.transform.Find("Username").GetComponent<dfLabel>().Text + " " + f.transform.Find("Rank").GetComponent<TextMesh>().text
				+ " " + f.transform.Find("Frame").GetComponent<dfSlicedSprite>().SpriteName).ToArray();
	}

	[Fact]
	public void BetterResultMovesThePlayerUpTheFriendRanking()
	{
		string popup;
		var host = Ranking(out popup);
		try
		{
			host.Run("tap HomeRankingButton");
			Assert.Contains("FriendRankingPanel", Survival(host, 1000));
			// At 1000 the player ranks third. Rows above the player carry cover-win and the
			// player's own row carries cover-me.
			Assert.Equal(new[] { "Chie Tan 1 cover-win", "Alice Moss 2 cover-win", "Local Tester 3 cover-me" }, FriendRows());

			host.Run("tap RestartButtonEvents");
			host.Run("tap Start");
			GameObject.Find("GamePlay").GetComponent<GamePlay>().score = 5000;
			host.Run("wait 65");
			// A score of 5000 puts the player above Alice, whose row turns to cover-lost.
			Assert.Equal(new[] { "Chie Tan 1 cover-win", "Local Tester 2 cover-me", "Alice Moss 3 cover-lost" }, FriendRows());
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void CountryTabIsLockedUntilAShareUnlocksIt()
	{
		string popup;
		var host = Ranking(out popup);
		try
		{
			Assert.Contains("/Rank#4 \"4\"", popup);
			Assert.Contains("\"Local Tester\"", popup);
			// The country tab opens locked, with a share button in place of its list.
			Assert.Contains("CountryTab/Locked/ShareToUnlock [Share to unlock]", host.Run("tap CountryTab"));
			var shared = host.Run("tap Share to unlock");
			Assert.Contains("- Popup_Ranking_Prefab(Clone)/CountryTab/Locked\n", shared);
			Assert.Contains("\"Alice Moss\"", shared);
			Assert.DoesNotContain("Chie Tan", shared);
			// The share removes the lock and lists Alice but not Chie, and the server records one
			// country_rank item.
			Assert.Equal(1, Me(host).Item("country_rank"));
			// The next share goes to the world tab; asked for now, it is still locked.
			Assert.Contains("+ Popup_Ranking_Prefab(Clone)/WorldTab/Locked ", host.Run("tap WorldTab"));

			// A ranking that cannot be loaded says so.
			host.Server.Stop();
			// With the server stopped, the friends tab shows "No result" in its loading label.
			Assert.Contains("Loading \"No result\"", host.Run("tap FriendsTab"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void RankBeyond99ShowsAs99PlusAndTheRowsGoOn()
	{
		string popup;
		var host = Ranking(out popup);
		try
		{
			// Adds 100 NPC fans whose survival scores run from 2000 to 2099, all above the
			// player's 1000.
			for (int i = 0; i < 100; i++)
			{
				var fan = new GameServer.Player { Id = 5000 + i, FbId = "2000" + i, First = "Fan", Last = i.ToString(), Npc = true };
				fan.Scores.Add((CommonConfig.SURVIVAL_MODE, 0, 2000 + i, host.Server.Now));
				host.Server.Players.Add(fan);
			}
			host.Run("tap HomeRankingButton");
			Survival(host, 1000);
			host.Run("wait 15");
			var rows = FriendRows();
			// The 103 rows are the 100 fans, the two friends and the player; any rank past 99
			// shows as 99+.
			Assert.Equal(103, rows.Length);
			Assert.Equal("Fan 0 99+ cover-win", rows[101]);
			Assert.Equal("Local Tester 99+ cover-me", rows[102]);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void InviteRewardsFreshFriendsOnce()
	{
		var host = Harness.Start();
		try
		{
			host.Run("tap English");
			host.Run("wait 3");
			host.Run("tap InviteHit");
			int gems = Me(host).Item("gem");
			// The first send pays 4 gems and the second pays nothing, so the count stays at gems +
			// 4.
			Assert.Contains("You got 4 gems", host.Run("tap btnSendRequest"));
			Assert.Equal(gems + 4, Me(host).Item("gem"));
			Assert.DoesNotContain("You got", host.Run("tap btnSendRequest"));
			Assert.Equal(gems + 4, Me(host).Item("gem"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void EndScreenSharesAPhotoAndTheScoreStory()
	{
		string popup;
		var host = Ranking(out popup);
		try
		{
			host.Run("tap HomeRankingButton");
			Survival(host, 1000);
			host.Run("tap ShareButton");
			Assert.Contains("Info: You have successfully shared your score.", host.Run("tap SharePhoto"));
			Assert.Contains("Info: You have successfully shared your score.", host.Run("tap ShareStory"));
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void ATabTappedTwiceBeforeItsListCameListsItOnce()
	{
		string popup;
		var host = Ranking(out popup);
		try
		{
			// The popup starts with 5 frames. Two clicks before the list arrives must still leave
			// 5, not a doubled list.
			Assert.Equal(5, Object.FindObjectsOfType<RankingFrame>().Length);
			var friends = GameHost.Find("FriendsTab").GetComponent<RankingButton>();
			friends.OnClick(null, null);
			friends.OnClick(null, null);
			host.Run("wait 1");
			Assert.Equal(5, Object.FindObjectsOfType<RankingFrame>().Length);
		}
		finally { host.Stop(); }
	}
}
