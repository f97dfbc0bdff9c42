/*
 * Toggles a Facebook login button and a profile display. Each frame, the button shows only while
 * logged out and the profile only while logged in. The profile instance, kept in a static field,
 * fills its name and avatar from FBEngine.profile, first fetching the profile when it is null.
 */
using UnityEngine;

public class FacebookProfile : MonoBehaviour {
	public bool isButton;
	private dfControl self;

	private static FacebookProfile instance;
	void Start () {
		self = GetComponent<dfControl> ();

		if(!isButton) {
			instance = this;
			if(FB.IsLoggedIn) {
				retrieveProfile();
			}
			
		}
	}
	void Update () {
		self.IsVisible = isButton && !FB.IsLoggedIn || !isButton && FB.IsLoggedIn;

	}

	public static void retrieveProfile() {
		if (instance != null && !instance.isButton && FB.IsLoggedIn) {
			if (FBEngine.profile == null) {
				Singleton<FBEngine>.instance.retrieveProfile(instance.setProfile);
			}
			else {
				instance.setProfile();
			}
		}
	}
	
	private void setProfile() {
		Username username = GetComponentInChildren<Username> ();
		GetSpriteImage img = GetComponentInChildren<GetSpriteImage> ();
		
		username.Value = FBEngine.profile.first_name + " " + FBEngine.profile.last_name;
		
		img.URL = FBEngine.profile.avatar;
	}
}
