/*
 * Shows a gem reward popup. The panel is hidden in Awake and shown in Start, and setReward fills
 * the label with localized text chosen by receive_name and then plays a one-shot gift sound
 * through a GameSound instance.
 */
using UnityEngine;

public class ContainerRewardEvents : MonoBehaviour {

    private dfPanel _panel;
    public dfSlicedSprite itemImage;
    public dfRichTextLabel detailRichLabel;
    SmartLocalization.LanguageManager languageManager;

    // Use this for initialization
    public void Awake() {
        _panel = GetComponent<dfPanel>();
        _panel.IsVisible = false;
    }

    public void Start() {
        _panel.IsVisible = true;
    }

    public void setReward(string item_name, int amount, int receive_name, string fruitName = null, string atlas_name = null) {
        languageManager = SmartLocalization.LanguageManager.Instance;
        // The language is set from the player's saved preference before any text is looked up.
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);

        // receive_name picks the message: 0 for inviting, 1 for writing and 2 for unlocking, and
        // only 2 also formats fruitName. Any other value leaves the label as it was but still
        // plays the sound.
        if (receive_name == 0) {
            detailRichLabel.Text = string.Format(languageManager.GetTextValue("Inviting_Popup_GemReward"), amount);
        }
        if (receive_name == 1) {
            detailRichLabel.Text = string.Format(languageManager.GetTextValue("Writing_Popup_GemReward"), amount);
        }
        if (receive_name == 2) {
            detailRichLabel.Text = string.Format(languageManager.GetTextValue("Unlocking_Popup_GemReward"), amount, fruitName);
        }
        playGiftSound();
    }

    public void playGiftSound() {
        AudioClip _clip = BundleManager.LoadAudioClip("gift", "SFX");
        GameObject sound = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
        GameSound _gameSound = sound.GetComponent<GameSound>();
        _gameSound.SoundClip = _clip;
        _gameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
        _gameSound.SoundDestroy = true;
        _gameSound.SoundType = CommonConfig.FX_MODE;
        _gameSound.Play = true;
    }

}
