using UnityEngine;

public class btnGuestLogin : MonoBehaviour {

	/// <summary>
	/// Does nothing when already logged in; logs in as the stored guest, or as a new one, and
	/// sends the login steps as btnFacebookLogin does.
	/// </summary>
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent){
		if (!PlayerInfo.IsLoggedIn) {
			Singleton<GuestConnect>.instance.Login((bool success) => {
				if(success && TrackController.IS_FUSEBOX_START_SESSION)
				{
					if(!PlayerPrefs.HasKey("First login")){
						Singleton<TrackController>.instance.sendEvent("First login", "Login", TrackController.PARAM_GUEST, null, 0f);
						PlayerPrefs.SetInt("First login", 1);
						PlayerPrefs.Save();
					}

					if(!PlayerPrefs.HasKey("First session06. Login (facebook or guest)") && Singleton<TrackController>.instance.getSessionCount() == 1){
						Singleton<TrackController>.instance.sendEvent("First session", "Steps", "06. Login (guest)", "Time spent",  (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
						PlayerPrefs.SetInt("First session06. Login (facebook or guest)", 1);
						PlayerPrefs.Save();
					}
				}
			});
		}
	}
}
