/*
 * Binds one virtualized ranking row to its StageRanking. When the scroll panel assigns an item, it
 * fills the name, avatar URL, level and a localized stage label. Update shows the item's sec_left
 * as HH:MM:SS while positive and blank at zero. The countdown itself runs in the list container on
 * the same shared object. isSendable and resetNextSend let the send button read and restart that
 * cooldown.
 */
using UnityEngine;
using SmartLocalization;

public class StageRankingEvents : MonoBehaviour, IDFVirtualScrollingTile {

	private dfPanel _panel;

	#region init data

	private dfWebSprite wbAvatar;
	public dfLabel lbName;
	public dfLabel lbTimeLeft;
	public dfLabel lbLevelUser;
	public dfLabel lbLevel;
	public StageRankingListContainer container;
	public StageRanking stageRanking;
	private string fb_id;
	int index;
	SmartLocalization.LanguageManager languageManager;
	#endregion

	#region implement Unity methods

	private void Awake() {
        this._panel = GetComponent<dfPanel>();
        this.wbAvatar = GetComponentInChildren<dfWebSprite>();
	}

    private void Update() {
		if(this.stageRanking!=null){
			System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(this.stageRanking.sec_left);
			if(this.stageRanking.sec_left>0){
				this.lbTimeLeft.Text = timeSpan.Hours.ToString("D2")+":"+timeSpan.Minutes.ToString("D2")+":"+timeSpan.Seconds.ToString("D2");
			} else {
				this.lbTimeLeft.Text = string.Empty;
			}
		}
    }

	#endregion

	#region virtual scroll
	public void OnScrollPanelItemVirtualize(object item) {
		// Rows are reused as the list scrolls, so every field is rebound from the new item here.
		this.stageRanking = (StageRanking)item;
		fb_id = stageRanking.fb_id;

		lbName.Text = this.stageRanking.name;
        wbAvatar.URL = this.stageRanking.image;

		lbLevelUser.Text = this.stageRanking.level.ToString();
		languageManager = SmartLocalization.LanguageManager.Instance;
		languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
		lbLevel.Text = languageManager.GetTextValue("Stage_Popup_StageRanking") + " " + this.stageRanking.stage_id;
    }

	public dfPanel GetDfPanel() { return _panel; }

	public int VirtualScrollItemIndex {
		get { return this.index; }
		set { this.index = value; }
	}
	public string FbId {
		get { return this.fb_id; }
	}
	public bool isSendable {
		// Null until a row is bound, so an unbound row is never sendable.
		get { return (this.stageRanking!=null && this.stageRanking.sec_left<=0); }
	}
	public void resetNextSend(){
		this.stageRanking.sec_left = RankingEngine.nextSend;
	}
	#endregion

}
