/*
 * Runs a friend's profile popup built from a StageRanking entry. Awake hides the panel, and Start
 * fills in the picture, name, localized stage and star count. Update counts down the heart
 * cooldown in sec_left, showing the time and disabling the send button while it runs. RemoveDialog
 * plays the closing tweens and destroys the popup's outer object half a second later.
 */
using UnityEngine;
using System;
using System.Collections;

public class UserProfileDialogEvents : MonoBehaviour
{
	private dfPanel _panel;
	public StageRanking stageRanking;
	private dfTweenFloat[] tweenFloat;
	public dfWebSprite userImage;
	public dfLabel friendLabel;
	public dfLabel stageLabel;
	public dfLabel expLabel;
	public dfSlicedSprite heartImage;
	public dfLabel lbTimeLeft;
	public dfSlicedSprite bgTimeImage;
	public dfButton sendHeartButton;

	private SmartLocalization.LanguageManager languageManager;
	public bool fromStageRanking = false;

	public void Awake ()
	{
		this._panel = GetComponent<dfPanel> ();
		this._panel.Opacity = 0f;
	}
	public void Start(){
		this.tweenFloat = this._panel.GetComponentsInChildren<dfTweenFloat> ();
		userImage.URL = stageRanking.image;
		friendLabel.Text = stageRanking.name;
		languageManager = SmartLocalization.LanguageManager.Instance;
		languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
		stageLabel.Text = languageManager.GetTextValue("Stage_Popup_UserProfile")+" "+stageRanking.stage_id;
		// Stars are shown against three per stage, so 40 stars over 20 stages reads "40/60".
		expLabel.Text = stageRanking.star.ToString()+"/"+StageEngine.stageList.Count * 3;


	}
		

	void Update(){
		if(stageRanking!=null){
			// With fromStageRanking set, the time is only displayed and not counted down here;
			// otherwise sec_left is clamped at zero.
			if(!fromStageRanking){
				if(stageRanking.sec_left > 0){
					stageRanking.sec_left -= Time.deltaTime;
				}
				if(stageRanking.sec_left <= 0){
					stageRanking.sec_left = 0;
				}
			}
			TimeSpan ts = TimeSpan.FromSeconds(stageRanking.sec_left);
			if(stageRanking.sec_left > 0){
				// TimeSpan.Hours is the hour component, so hours wrap at 24; 3725 s shows as
				// 01:02:05.
				lbTimeLeft.Text = ts.Hours.ToString("D2")+":"+ts.Minutes.ToString("D2")+":"+ts.Seconds.ToString("D2");
				heartImage.SpriteName = "no_heart";
				bgTimeImage.IsVisible = true;
				sendHeartButton.IsEnabled = false;
			} else {
				lbTimeLeft.Text = string.Empty;
				heartImage.SpriteName = "heart";
				bgTimeImage.IsVisible = false;
				sendHeartButton.IsEnabled = true;
			}
		}
		
	}
	public void RemoveDialog(){
		// Plays the tweens at indices 3 to 5 of those found in Start, so the panel needs at least
		// six dfTweenFloat children.
		this.tweenFloat [3].Play ();
		this.tweenFloat [4].Play ();
		this.tweenFloat [5].Play ();
		StartCoroutine (DestroyUserProfileDialog ());
	}

	IEnumerator DestroyUserProfileDialog() {
		
		yield return new WaitForSeconds(0.5f);
		// After waiting 0.5 s, destroys the panel's grandparent object.
		Destroy (_panel.transform.parent.gameObject.transform.parent.gameObject);
	}

}
