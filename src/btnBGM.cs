/*
 * Toggles background music under the BGMConfig PlayerPrefs key, stored as 0 or 1 and read back in
 * Start, with a missing key read as off. Update shows the button as Default when the music is on
 * and Disabled when it is off.
 */
using UnityEngine;

public class btnBGM : MonoBehaviour {
    private dfButton _button;
    private bool isEnable;

    public void Start() {
        isEnable = false;
        _button = GetComponent<dfButton>();
        if (PlayerPrefs.HasKey("BGMConfig")) {
            isEnable = PlayerPrefs.GetInt("BGMConfig") == 0 ? false : true;
        } else {
            isEnable = false;
        }
    }

    void Update() {
        if (isEnable) {
            _button.State = dfButton.ButtonState.Default;
        } else {
            _button.State = dfButton.ButtonState.Disabled;
        }
    }

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        if (isEnable) {
            isEnable = false;
        } else {
            isEnable = true;
        }
        PlayerPrefs.SetInt("BGMConfig", (isEnable == false ? 0 : 1));
        PlayerPrefs.Save();
	}
}
