/*
 * Toggles sound effects under the FXConfig PlayerPrefs key, with 0 for off and 1 for on and a
 * missing key read as off. Update sets the button to Default when effects are on and Disabled when
 * they are off, each frame.
 */
using UnityEngine;

public class btnFX : MonoBehaviour {
    private dfButton _button;
    private bool isEnable;

    public void Start() {
        isEnable = false;
        _button = GetComponent<dfButton>();
        if (PlayerPrefs.HasKey("FXConfig")) {
            isEnable = PlayerPrefs.GetInt("FXConfig") == 0 ? false : true;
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
        PlayerPrefs.SetInt("FXConfig", (isEnable == false ? 0 : 1));
        PlayerPrefs.Save();
	}
}
