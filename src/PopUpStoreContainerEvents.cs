/*
 * When the store popup starts and DeltaDNA events are on, sends a shopEntered event for the gems
 * shop with the player's level. The level falls back to 0 if LevelInfo has no level entry.
 */
using UnityEngine;

public class PopUpStoreContainerEvents : MonoBehaviour {

	private dfPanel _panel;

	// Use this for initialization
	public void Start () {
		this._panel = this.GetComponent<dfPanel>();
		if (Config.DELTA_DNA_EVENT) {
			int userLevel = 0;
			if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey ("level")) {
				userLevel = Singleton<PlayerInfo>.instance.LevelInfo ["level"];
			}
			DeltaDNA.EventBuilder parameters = new DeltaDNA.EventBuilder ().AddParam ("userLevel", userLevel).
			AddParam ("shopID", "01").
			AddParam ("shopName", "GEMS").
			AddParam ("shopType", "GEMS");
			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("shopEntered", parameters);
		}
	}
}
