/*
 * On click, opens the ranking popup at this object's position. When Facebook is not logged in, it
 * first runs the login and opens the popup from that call's completion callback.
 */
using UnityEngine;

public class RankingHit : MonoBehaviour {

	public void Start () {
	}

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        if (!FB.IsLoggedIn) {
            FBConnect.CallFBLogin(delegate {
                Instantiate(BundleManager.LoadPrefab("Popup_Ranking_Prefab", "CommonPopup"), transform.position, transform.rotation);
            });
        } else {
            Instantiate(BundleManager.LoadPrefab("Popup_Ranking_Prefab", "CommonPopup"), transform.position, transform.rotation);
        }
    }
}
