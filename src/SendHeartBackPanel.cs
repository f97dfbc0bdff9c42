/*
 * Sets up the send-back popup: Start copies send_back to the OK button's SendHeartBackButton and
 * shows the localized send-back text.
 */
using UnityEngine;

public class SendHeartBackPanel : MonoBehaviour {
    private dfPanel _panel;
    public dfButton okButton;
    public string send_back;
    public dfLabel sendbackLabel;
    SmartLocalization.LanguageManager languageManager;

    public void Awake() {
        _panel = GetComponent<dfPanel>();
    }

	// Use this for initialization
	void Start () {
        SendHeartBackButton BackButton = okButton.GetComponent<SendHeartBackButton>();
        // This copy must happen before the OK click, since the button sends to its own send_back
        // field.
        BackButton.send_back = send_back;

        languageManager = SmartLocalization.LanguageManager.Instance;
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);

        sendbackLabel.Text = languageManager.GetTextValue("SendBack_Popup_SendHeartBack");
	}

    void Update() {
    }
}
