using UnityEngine;

public class InviteHit : MonoBehaviour {

    public void Start() {
        
    }

    /// <summary>
    /// Logs in first if needed, so the invite popup only opens with a Facebook session.
    /// </summary>
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		if (FB.IsLoggedIn == false) {
			// do if not login
			FBConnect.SuccessCallback callback = () => {
				LoadPopupInvite();
			};

			FBConnect.CallFBLogin(callback);
		} else {
			LoadPopupInvite();
		}
    }

	/// <summary>
	/// ShowLoading(false) comes before the popup is created; the popup appears at this button's
	/// transform.
	/// </summary>
	private void LoadPopupInvite() {
		LoadingManager.ShowLoading(false);
		Instantiate(BundleManager.LoadPrefab("Popup_Invite_Prefab","CommonPopup"), transform.position, transform.rotation);
		Singleton<FBEngine>.instance.retrieveFriendList(CheckFriends);
	}

	/// <summary>
	/// The friends fetched for the invite popup start ticked; the loading overlay closes with them.
	/// </summary>
	public static void CheckFriends() {
		foreach (Friend friend in FBEngine.friendList) {
			friend.isChecked = true;
		}
		LoadingManager.HideLoading();
	}
}
