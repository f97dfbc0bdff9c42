/*
 * Shows the panel only while the player is logged in, rechecked every frame.
 */
using UnityEngine;

public class ModeGroupEvents : MonoBehaviour {
    private dfPanel _panel;

    public void Start() {
        _panel = GetComponent<dfPanel>();
    }

    private void Update() {
        _panel.IsVisible = PlayerInfo.IsLoggedIn;
    }
}
