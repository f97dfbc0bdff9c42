using UnityEngine;

/// <summary>
/// Shows "Player" plus the customer id, or nothing while the id is 0.
/// </summary>
public class PlayerIdLabel : MonoBehaviour {
    private dfLabel playerIdLabel;

	// Use this for initialization
	void Start () {
        playerIdLabel = GetComponent<dfLabel>();
	}
	
	// Update is called once per frame
	void Update () {
        // Refreshed every frame so it updates after login.
        playerIdLabel.Text = PlayerInfo.player.customerId == 0 ? string.Empty : "Player" + PlayerInfo.player.customerId;
	}
}
