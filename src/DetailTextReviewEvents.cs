/*
 * Fills this label once, in Start, with the review popup's detail text in the player's chosen
 * language, so later language changes are not picked up.
 */
using UnityEngine;

public class DetailTextReviewEvents : MonoBehaviour {

    private dfLabel _label;
    private SmartLocalization.LanguageManager languageManager;

    // Use this for initialization
    public void Start() {
        _label = GetComponent<dfLabel>();

        languageManager = SmartLocalization.LanguageManager.Instance;
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);

        _label.Text = languageManager.GetTextValue("Detail_Popup_Review");
    }
}
