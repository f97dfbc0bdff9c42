using UnityEngine;

public class btnGuestLogin : MonoBehaviour {

	/// <summary>
	/// Does nothing when already logged in; logs in as the stored guest, or as a new one, and
	/// sends the login steps as btnFacebookLogin does.
	/// </summary>
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent){
		if (!PlayerInfo.IsLoggedIn) {
			Singleton<GuestConnect>.instance.Login((bool success) => {
				if(success) btnFacebookLogin.SendLoginSteps(TrackController.PARAM_GUEST, "06. Login (guest)");
			});
		}
	}
}
