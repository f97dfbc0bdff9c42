/*
 * Opens the ranking popup from the CommonPopup bundle, running an FBConnect login first when not
 * logged in and opening it from the login success callback.
 */
using UnityEngine;

public class RankingButtonEvents : MonoBehaviour {

    public void Start() {
        
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		if (FB.IsLoggedIn == false) {
			// do if not login
			FBConnect.SuccessCallback callback = () => {
				Instantiate(BundleManager.LoadPrefab("Popup_Ranking_Prefab","CommonPopup"));
			};

			FBConnect.CallFBLogin(callback);
		} else {
			Instantiate(BundleManager.LoadPrefab("Popup_Ranking_Prefab","CommonPopup"));
		}
    }

}
