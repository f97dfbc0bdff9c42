using UnityEngine;

/// <summary>
/// The help-friend popup (Popup_HelpFriend_Prefab), on its send button: lists the friends stuck on
/// a stage and sends each the item they need.
/// </summary>
public class PopupHelpFriend : MonoBehaviour {

	public dfLabel friendLabel;

	public void Start() {
		string text = string.Empty;
		foreach (HelpFriendInfo friend in StageEngine.helpFriendInfoList) {
			text += friend.name + " - Stage " + friend.stage_id + "\n";
		}
		friendLabel.Text = text.Trim();
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		foreach (HelpFriendInfo friend in StageEngine.helpFriendInfoList) {
			MessageEngine.itemToSend = friend.item_name;
			Singleton<MessageEngine>.instance.sendMessage(friend.fb_id, null);
		}
		Destroy(transform.root.gameObject);
	}
}
