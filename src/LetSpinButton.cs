/*
 * Clicking opens the spin wheel popup from the CommonPopup bundle, gives it the player's ticket
 * count and readies it to play.
 */
using UnityEngine;

public class LetSpinButton : MonoBehaviour {
	
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		
		GameObject spinWheelClone = Instantiate(BundleManager.LoadPrefab("SpinWheel_Prefab","CommonPopup")) as GameObject;
        SpinWheelContainer popup = spinWheelClone.GetComponentInChildren<SpinWheelContainer>();
        // A missing ticket entry counts as zero.
        popup.ticketCount = (Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(CommonConfig.ITEM_TICKET_NAME)) ? Singleton<PlayerInfo>.instance.PlayerItem[CommonConfig.ITEM_TICKET_NAME] : 0;
        popup.setReadyToPlay();
	}
}
