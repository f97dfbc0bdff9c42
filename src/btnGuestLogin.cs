using UnityEngine;

public class btnGuestLogin : MonoBehaviour {

	/// <summary>
	/// Does nothing when already logged in; logs in as the stored guest, or as a new one.
	/// </summary>
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent){
		if (!PlayerInfo.IsLoggedIn) {
			Singleton<GuestConnect>.instance.Login(null);
		}
	}
}
