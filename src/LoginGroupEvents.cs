/*
 * Shows the panel only while the player is logged out, rechecked every frame; Start also runs the
 * ads event check.
 */
using UnityEngine;

public class LoginGroupEvents : MonoBehaviour {
    private dfPanel _panel;

    public void Start() {
        _panel = GetComponent<dfPanel>();
        TrackController.CheckAdsEvent();
    }

    private void Update() {
        _panel.IsVisible = !PlayerInfo.IsLoggedIn;
    }
}
