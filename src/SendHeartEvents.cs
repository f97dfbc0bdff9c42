/*
 * Drives the send button on a friend ranking row. Every frame it mirrors the row's isSendable
 * state as the button's enabled state and sprite, and shows the time-left background while
 * waiting. Atlas and sprite names depend on whether MessageEngine.itemToSend is heart. A click
 * sends a heart message or a help request to the row's FbId, according to the container's action,
 * and the reply restarts the row's cooldown. Sends are counted on TrackController and reported as
 * one analytics event when a button is destroyed.
 */
using UnityEngine;

public class SendHeartEvents : MonoBehaviour {
	
	private dfButton _button;
	
	#region init data
	private StageRankingEvents stageRankingEvent;
	private StageRankingListContainer stageRankingListContainer;
	public dfSlicedSprite bgTimeLeft;
	#endregion
	
	#region implement Unity methods
	
	public void Awake() {
		this._button = this.GetComponent<dfButton>();
        stageRankingEvent = this.GetComponentInParent<StageRankingEvents>();
	}
	
	public void Start() {
        // Only buttons inside a StageRankingListContainer are wired; elsewhere the field stays
        // null and Update and OnClick do nothing.
        if (this.GetComponentInParent<StageRankingListContainer>() != null) {
            stageRankingListContainer = this.GetComponentInParent<StageRankingListContainer>();
			string atlasName;
			if(MessageEngine.itemToSend.Equals("heart")){
				atlasName = "atlas_friend_list_dynamic";
			} else {
				atlasName = "atlas_maillist_dynamic";
			}
			dfAtlas atlas = ReplaceAtlasManager.LoadAtlasFromName(atlasName, null);
			this._button.Atlas = atlas;
        }
	}
	
	public void Update() {
		if(stageRankingListContainer != null){
			// Polled each frame because isSendable turns true when the container's countdown
			// reaches zero.
			_button.IsEnabled = stageRankingEvent.isSendable;
			if(MessageEngine.itemToSend.Equals("heart")){
				if(stageRankingEvent.isSendable){
					_button.BackgroundSprite = "heart";
					bgTimeLeft.IsVisible = false;
				} else {
					_button.BackgroundSprite = "no_heart";
					bgTimeLeft.IsVisible = true;
				}
			} else {
				if(stageRankingEvent.isSendable){
					_button.BackgroundSprite = "bt_key";
					bgTimeLeft.IsVisible = false;
				} else {
					_button.BackgroundSprite = "bt_keydown";
					bgTimeLeft.IsVisible = true;
				}
			}
		}
	}
	
	#endregion
	
	#region EventListener
	
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		// Outside a ranking list there is no action to take.
		if(stageRankingListContainer == null){
			return;
		}
		LoadingManager.ShowLoading(false);
		if(stageRankingListContainer.action.Equals(CommonConfig.SEND_ACTION)){
			// Counts the send for the summary event posted from OnDestroy.
			Singleton<TrackController>.instance.sendHeartCount++;
			if (Config.DELTA_DNA_EVENT) {
				int userLevel = 0;
				if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey ("level")) {
					userLevel = Singleton<PlayerInfo>.instance.LevelInfo ["level"];
				}
				DeltaDNA.EventBuilder parameters = new DeltaDNA.EventBuilder ().AddParam ("clientVersion", BundleVersionBindings.BundleVersion).AddParam ("userLevel", userLevel).AddParam ("socialType", "SEND_HEART");
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("social", parameters);
			}
			Singleton<MessageEngine>.instance.sendMessage (stageRankingEvent.FbId, new MessageEngine.Callback(SetClock));
		} else if(stageRankingListContainer.action.Equals(CommonConfig.REQUEST_ACTION)){
			Singleton<MessageEngine>.instance.sendHelpRequest (stageRankingEvent.FbId, new MessageEngine.Callback(SetClock));
		}
	}
	public void SetClock(){
		// Restarts the row's cooldown from RankingEngine.nextSend, which disables the button on
		// the next Update.
		stageRankingEvent.resetNextSend();
		LoadingManager.HideLoading ();
	}
	void OnDestroy() {
		if(Singleton<TrackController>.instance.sendHeartCount>0){
			// Counts above 10 are grouped: 3 sends report 3, and 14 report 10+. The counter is
			// then reset, so another button's OnDestroy does not report the same sends.
			string label = (Singleton<TrackController>.instance.sendHeartCount<=10)?Singleton<TrackController>.instance.sendHeartCount.ToString():"10+";
			Singleton<TrackController>.instance.sendEvent("Send hearts", "Number of hearts", label, null, 0f);
			Singleton<TrackController>.instance.sendHeartCount = 0;
		}
	}
	#endregion
	
}
