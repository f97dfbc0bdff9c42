/*
 * Caches its dfPanel in Awake and shows or hides it through setVisible.
 */
using UnityEngine;
using SimpleJSON;

public class FriendRankingPanel : MonoBehaviour {

	private dfPanel _panel;

	void Awake () {
		_panel = GetComponent<dfPanel> ();
	}

	public void setVisible(bool visible) {
		_panel.IsVisible = visible;
	}
	
}
