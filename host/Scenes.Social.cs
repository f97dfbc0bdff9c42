// The social part of the scene list: the ranking and invite buttons of the main screen, the ranking
// popup (tabs friend / country / world / me, endless and survival, the weekly clock), its rows, the
// friend ranking after a game, the invite popup, the share popup of the end screen, and the saga
// end's offers to connect Facebook or invite more friends.
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static partial void Social()
	{
		Scene("MainScreen", () => {
			SocialButton(null, "RankingHit", "Ranking", typeof(RankingHit));
			SocialButton(null, "InviteHit", "Invite", typeof(InviteHit));
		});

		Prefab("Popup_Ranking_Prefab", root => {
			root.AddComponent<dfPanel>();
			Child(root, "RankingEngine", typeof(RankingEngine)).tag = "Engine";
			var list = Child(root, "RankingContainer", typeof(dfScrollPanel), typeof(RankingContainer), typeof(RecycleItem));
			list.tag = "RankingContainer";
			var panel = list.GetComponent<dfScrollPanel>();
			panel.Size = new Vector2(400, 500);
			panel.FlowDirection = dfFlowDirection.TopToBottom;
			var row = (GameObject)Resources.Load("Prefabs/Ranking");
			foreach (var field in new[] { "itemControlPrefab", "panel" })
				typeof(RecycleItem).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(list.GetComponent<RecycleItem>(), field == "panel" ? panel : row.GetComponent<dfControl>());
			ClickTween(SocialButton(root, "HomeRankingButton", "Close", typeof(HomeRankingButton)));
			Child(root, "Loading", typeof(dfLabel), typeof(Loading));
			Child(root, "Clock", typeof(dfLabel), typeof(Clock));
			string[] tabs = { "Friends", "Country", "World", "Me" };
			for (int type = 1; type <= 4; type++)
			{
				var tab = SocialButton(root, tabs[type - 1] + "Tab", tabs[type - 1], typeof(RankingButton));
				tab.GetComponent<RankingButton>().rankingType = type;
				// The tab's locked panel, hidden until a paid tab is asked for without its item.
				var locked = Child(tab, "Locked", typeof(dfPanel), typeof(CheckAccessibleRanking));
				locked.GetComponent<dfPanel>().IsVisible = false;
				locked.GetComponent<CheckAccessibleRanking>().referentType = type;
				SocialButton(locked, "ShareToUnlock", "Share to unlock", typeof(btnFacebookEvent)).GetComponent<btnFacebookEvent>().action_type = btnFacebookEvent.FACEBOOK_ACTION_SHARE_LINK;
			}
			SocialButton(root, "EndlessRanking", "Endless", typeof(RankingMode)).GetComponent<RankingMode>().mode = CommonConfig.ENDLESS_MODE;
			SocialButton(root, "SurvivalRanking", "Survival", typeof(RankingMode)).GetComponent<RankingMode>().mode = CommonConfig.SURVIVAL_MODE;
		});

		Prefab("Ranking", root => SocialRow(root));
		Prefab("Friend_Frame", root => SocialRow(root));

		Prefab("Popup_FriendRanking_Prefab", root => {
			root.tag = "PopupFriendRank";
			var panel = Child(root, "FriendRankingPanel", typeof(dfPanel), typeof(FriendRankingPanel));
			panel.GetComponent<dfPanel>().IsVisible = false;
			Child(panel, "FriendRankingScrollPanel", typeof(dfScrollPanel), typeof(RankingEngine), typeof(FriendRankingScrollPanel));
		});

		Prefab("Popup_Invite_Prefab", root => {
			SocialButton(root, "btnSendRequest", "Send Request", typeof(btnSendRequest));
			Closer(root);
		});

		// After a saga stage: a guest's offer to connect Facebook, a Facebook player's to invite more friends.
		Prefab("Popup_ConnectFB_Prefab", root => { SocialButton(root, "btnFacebookLogin", "Facebook", typeof(btnFacebookLogin)); Closer(root); });
		Prefab("Popup_MoreFB_Prefab", root => { SocialButton(root, "InviteButtonEvents", "Invite friends", typeof(InviteButtonEvents)).GetComponent<InviteButtonEvents>().go = root; Closer(root); });

		Prefab("Popup_GameOver_Prefab", root => SocialButton(root, "ShareButton", "Share", typeof(ShareButton)));
		Prefab("Popup_Share_Prefab", root => {
			SocialButton(root, "SharePhoto", "Share photo", typeof(btnFacebookEvent)).GetComponent<btnFacebookEvent>().action_type = btnFacebookEvent.FACEBOOK_ACTION_POST_PHOTO;
			SocialButton(root, "ShareStory", "Share score", typeof(btnFacebookEvent)).GetComponent<btnFacebookEvent>().action_type = btnFacebookEvent.FACEBOOK_ACTION_OPEN_GRAPH_STORY;
			Closer(root);
		});
	}

	/// <summary>A ranking row: name, best score, avatar, rank, and the frame that marks me, won or lost.</summary>
	static void SocialRow(GameObject root)
	{
		root.AddComponent<dfPanel>().Size = new Vector2(400, 80);
		root.AddComponent<RankingFrame>();
		Child(root, "Username", typeof(dfLabel), typeof(Username));
		Child(root, "ScoreLabel", typeof(dfLabel), typeof(ScoreLabel));
		Child(root, "Avatar", typeof(dfWebSprite), typeof(GetSpriteImage));
		Child(root, "Frame", typeof(dfSlicedSprite));
		Child(root, "Rank", typeof(TextMesh), typeof(Renderer), typeof(Rank));
	}

	/// <summary>A button with its text and handler; parent null makes a scene object.</summary>
	static GameObject SocialButton(GameObject parent, string name, string text, params System.Type[] scripts)
	{
		var go = parent == null ? Obj(name, null, typeof(dfButton)) : Child(parent, name, typeof(dfButton));
		go.GetComponent<dfButton>().Text = text;
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}
}
