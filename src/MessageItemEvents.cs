using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A message tile of the inbox popup's list: a tap reads a plain message or redeems the item it
/// brings. With redeemAll set it is the popup's accept button, which redeems every item message at
/// once. A redeemed heart from a friend opens the send-back popup for that friend, over the inbox.
/// </summary>
public class MessageItemEvents : MonoBehaviour, IDFVirtualScrollingTile {

	public dfLabel lbMessage;
	public dfLabel lbDetail;
	public bool redeemAll;
	private ItemMessageInfo message;
	int index;

	public void OnScrollPanelItemVirtualize(object item) {
		this.message = (ItemMessageInfo)item;
		lbMessage.Text = this.message.message;
		lbDetail.Text = this.message.detail;
	}

	public dfPanel GetDfPanel() { return GetComponent<dfPanel>(); }

	public int VirtualScrollItemIndex {
		get { return this.index; }
		set { this.index = value; }
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		LoadingManager.ShowLoading(false);
		if (redeemAll) {
			List<string> ids = new List<string>();
			foreach (ItemMessageInfo info in MessageEngine.itemMessageList) {
				ids.Add(info.message_id.ToString());
			}
			Singleton<MessageEngine>.instance.redeemAllReward(string.Join(",", ids.ToArray()), RedeemDone);
		} else if (MessageEngine.itemMessageList.Contains(this.message)) {
			Singleton<MessageEngine>.instance.redeemReward(this.message.message_id, RedeemDone);
		} else {
			Singleton<MessageEngine>.instance.readMessage(this.message.message_id, ReadDone);
		}
	}

	private void RedeemDone(List<Reward> rewardList, string send_back) {
		// The popup's Start hands send_back to its button.
		if (!string.IsNullOrEmpty(send_back)) {
			GameObject popup = Instantiate(BundleManager.LoadPrefab("Popup_SendHeartBack_Prefab", "CommonPopup")) as GameObject;
			popup.GetComponentInChildren<SendHeartBackPanel>().send_back = send_back;
		}
		ReadDone();
	}

	private void ReadDone() {
		MailBoxHit.showMessages(transform.root.GetComponentInChildren<dfScrollPanel>());
	}
}
