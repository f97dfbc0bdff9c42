using UnityEngine;

public class levelupHeart : MonoBehaviour {

    SmartLocalization.LanguageManager languageManager;

	// Use this for initialization
	public dfLabel heartLabel;
	void Start () {
        heartLabel = GetComponent<dfLabel>();
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, switching the language and rereading the text so the label follows the
		// current language setting.
		languageManager = SmartLocalization.LanguageManager.Instance;
		languageManager.ChangeLanguage (PlayerInfo.SmartLocalizationCurrentLanguage);
		heartLabel.Text = languageManager.GetTextValue("Full_Popup_levelup");
	}
}
