using UnityEngine;
using System.Collections;

public class btnFacebookLogin : MonoBehaviour {

	static FBConnect.SuccessCallback loginCallback;

	public void Start () {
	}
	
	/// <summary>
	/// Does nothing when already logged in; everything below runs only in the login success
	/// callback.
	/// </summary>
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent){
		if (!FB.IsLoggedIn) {
				FBConnect.CallFBLogin(()=>{
				//Send event Track login with facebook

				//First time login with facebook
				SendLoginSteps("Facebook", "06. Login (facebook)");

				// Mode is set to GUEST after a social login; the first story zone is only set, and
				// its cut scene played, if none is stored.
				GamePlay.mode = CommonConfig.GAMEPLAY_MODE.GUEST;
				if(!PlayerPrefs.HasKey(CommonConfig.STORY_ZONE_KEY))
				{
					PlayerPrefs.SetInt(CommonConfig.STORY_ZONE_KEY, 1);
					PlayerPrefs.Save();
					StartCoroutine(LoadCutScene());
				}
			});
		}
	}

	/// <summary>
	/// The first login's events; the guest button sends them too.
	/// </summary>
	public static void SendLoginSteps(string login, string step){
		if(TrackController.IS_FUSEBOX_START_SESSION)
		{
			// Stored keys keep each of these events to once per install.
			if(!PlayerPrefs.HasKey("First login")){
				Singleton<TrackController>.instance.sendEvent("First login", "Login", login, null, 0f);
				PlayerPrefs.SetInt("First login", 1);
				PlayerPrefs.Save();
			}	

			if(!PlayerPrefs.HasKey("First session06. Login (facebook or guest)") && Singleton<TrackController>.instance.getSessionCount() == 1){			
				Singleton<TrackController>.instance.sendEvent("First session", "Steps", step, "Time spent",  (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
				PlayerPrefs.SetInt("First session06. Login (facebook or guest)", 1);
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// The cut scene loads once the token prefab has exchanged the token, as the scene change
	/// destroys it.
	/// </summary>
	IEnumerator LoadCutScene(){
		while (FindObjectOfType(typeof(FBToken)) != null) yield return null;
		Application.LoadLevel("CutScene");
	}
}
