using UnityEngine;

/// <summary>
/// The map's spin button (the object named "SpinButton"): shows the ticket count and opens the
/// wheel as LetSpinButton does.
/// </summary>
public class SpinButtonOnMapSagaEvents : MonoBehaviour {

	public dfLabel badgeLabel;

	/// <summary>
	/// Zero or fewer tickets hide the badge.
	/// </summary>
	public void setBadge(int ticketCount) {
		badgeLabel.Text = ticketCount.ToString();
		badgeLabel.IsVisible = ticketCount > 0;
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {

		GameObject spinWheelClone = Instantiate(BundleManager.LoadPrefab("SpinWheel_Prefab","CommonPopup")) as GameObject;
		SpinWheelContainer popup = spinWheelClone.GetComponentInChildren<SpinWheelContainer>();
		popup.ticketCount = (Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(CommonConfig.ITEM_TICKET_NAME)) ? Singleton<PlayerInfo>.instance.PlayerItem[CommonConfig.ITEM_TICKET_NAME] : 0;
		popup.setReadyToPlay();
	}
}
