/*
 * Sends a heart to the friend shown in the enclosing profile dialog when the button is clicked. It
 * shows the loading overlay, sends the message to the friend's fb_id and passes SetClock as the
 * callback. SetClock restarts the dialog's cooldown from RankingEngine.nextSend and hides the
 * overlay.
 */
using UnityEngine;
using DeltaDNA;

public class SendHeartButtonEvents : MonoBehaviour {
	private UserProfileDialogEvents userProfileDialogEvents;

	public void Start () {
		userProfileDialogEvents = GetComponentInParent<UserProfileDialogEvents>();
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent) {
		LoadingManager.ShowLoading(false);
		MessageEngine.itemToSend = "heart";
		Singleton<MessageEngine>.instance.sendMessage(userProfileDialogEvents.stageRanking.fb_id, SetClock);
		if(Config.DELTA_DNA_EVENT) {
			// The social analytics event reports level 0 when the player's level entry is missing.
			int currentLevel = 0;
			if(Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
				currentLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
			EventBuilder eventBuilder = new EventBuilder().AddParam("clientVersion", 
				BundleVersionBindings.BundleVersion).AddParam("userLevel", currentLevel).AddParam("socialType","SEND_HEART");
			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("social",eventBuilder);
		}
	}
	public void SetClock(){
		userProfileDialogEvents.stageRanking.sec_left = RankingEngine.nextSend;
		LoadingManager.HideLoading();
	}
}
