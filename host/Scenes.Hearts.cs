// The hearts part of the scene list: the map's send-hearts and inbox buttons, the heart shop opened
// from the stage's item popup, the friends list that sends hearts or asks for help, the friend's
// profile, and the inbox with its send-back popup.
using UnityEngine;

public static partial class Scenes
{
	static partial void Hearts()
	{
		Scene("Map", () => {
			HeartButton("StageRankingButton", "Send hearts", typeof(StageRankingButton));
			var mail = HeartButton("MailBoxHit", "Inbox", typeof(MailBoxHit));
			Child(mail, "MessageBadgeEvents", typeof(dfSlicedSprite), typeof(MessageBadgeEvents)).GetComponent<dfSlicedSprite>().SpriteName = "badge";
		});

		// The heart panel's shop button, and the heart that flies to the start button, hidden until then.
		Prefab("Popup_PopularItem_Prefab", root => {
			var hearts = root.transform.Find("ItemDialog/HeartPanel").GetComponent<HeartPanel>();
			Button(hearts.gameObject, "btnBuyHeart", "Buy hearts", typeof(btnBuyHeart));
			(hearts.heartMove = Child(hearts.gameObject, "heartMove", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>()).IsVisible = false;
		});

		// Two offers two levels below the dialog: five hearts, and unlimited hearts for a while.
		Prefab("Popup_HeartShopV2_Prefab", root => {
			root.AddComponent<dfPanel>();
			root.AddComponent<HeartShopDialog>();
			var panel = Child(root, "HeartShopPanel", typeof(dfPanel));
			foreach (bool unlimited in new[] { false, true })
			{
				var offer = Child(panel, unlimited ? "BgHeart2Events" : "BgHeart1Events", typeof(dfPanel), typeof(BgHeart1Events)).GetComponent<BgHeart1Events>();
				offer.isUnlimitedHeart = unlimited;
				Child(offer.gameObject, "lbOffer", typeof(dfLabel)).GetComponent<dfLabel>().Text = unlimited ? "Unlimited hearts" : "5 hearts";
				offer.buttonPrice = Child(offer.gameObject, "buttonPrice", typeof(dfButton)).GetComponent<dfButton>();
			}
			Closer(root);
		});

		// The friends, one row each (the template row the list clones), or the invite panel.
		Prefab("Popup_StageRanking_Prefab", root => {
			root.AddComponent<dfPanel>();
			var list = Child(root, "StageRankingListContainer", typeof(dfScrollPanel), typeof(RankingEngine), typeof(StageRankingListContainer));
			var container = list.GetComponent<StageRankingListContainer>();
			container.go = root;
			var row = Child(list, "StageRankingEvents", typeof(dfPanel), typeof(StageRankingEvents));
			row.GetComponent<StageRankingEvents>().container = container;
			Child(row, "AvatarEvents", typeof(dfWebSprite), typeof(AvatarEvents));
			Button(row, "SendHeartEvents", "Send", typeof(SendHeartEvents));
			container.inviteFriendPanel = Child(root, "inviteFriendPanel", typeof(dfPanel)).GetComponent<dfPanel>();
			container.inviteFriendPanel.IsVisible = false;
			Button(container.inviteFriendPanel.gameObject, "InviteButtonEvents", "Invite friends", typeof(InviteButtonEvents)).GetComponent<InviteButtonEvents>().go = root;
			Closer(root);
		});

		// The dialog sits two levels down, with the six tweens its close plays.
		Prefab("Popup_UserProfile_Prefab", root => {
			var dialog = Child(Child(root, "UserProfilePanel", typeof(dfPanel)), "UserProfileDialogEvents", typeof(dfPanel), typeof(UserProfileDialogEvents));
			for (int i = 0; i < 6; i++) dialog.AddComponent<dfTweenFloat>();
			dialog.GetComponent<UserProfileDialogEvents>().sendHeartButton = Button(dialog, "SendHeartButtonEvents", "Send heart", typeof(SendHeartButtonEvents)).GetComponent<dfButton>();
			Button(dialog, "CloseUserDialog", "Close", typeof(CloseUserDialog));
		});

		// The inbox: the message list with its template row, accept all and close.
		Prefab("Popup_MessageHeart_Prefab", root => {
			root.AddComponent<dfPanel>();
			var list = Child(root, "MessageList", typeof(dfScrollPanel));
			Child(list, "MessageItemEvents", typeof(dfPanel), typeof(MessageItemEvents));
			Button(root, "AcceptAll", "Accept all", typeof(MessageItemEvents)).GetComponent<MessageItemEvents>().redeemAll = true;
			Button(root, "CloseSendHeartBackButton", "Close", typeof(CloseSendHeartBackButton));
		});
		// The send-back popup over the inbox, opened when a friend's heart is redeemed.
		Prefab("Popup_SendHeartBack_Prefab", root => {
			var back = Child(root, "SendHeartBackPanel", typeof(dfPanel), typeof(SendHeartBackPanel)).GetComponent<SendHeartBackPanel>();
			back.okButton = Button(back.gameObject, "SendHeartBackButton", "Send back", typeof(SendHeartBackButton)).GetComponent<dfButton>();
			Button(back.gameObject, "CloseSendHeartBackButton", "No thanks", typeof(CloseSendHeartBackButton));
		});
	}

	/// <summary>A scene button with its text and handler.</summary>
	static GameObject HeartButton(string name, string text, System.Type script)
	{
		var go = Obj(name, null, typeof(dfButton), script);
		go.GetComponent<dfButton>().Text = text;
		return go;
	}
}
