/*
 * Shows its panel on Start only when CommonConfig.DISPLAY_ITEM_MODE is 1, and hides it otherwise.
 */
using UnityEngine;

public class Item_PanelEvents : MonoBehaviour {
	private dfPanel _panel;
	// Use this for initialization
	public void Start () {
		this._panel = this.GetComponent<dfPanel>();
		if(CommonConfig.DISPLAY_ITEM_MODE == 1){
			this._panel.IsVisible = true;
		} else {
			this._panel.IsVisible = false;
		}
	}
}
