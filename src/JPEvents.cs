/*
 * Clicking stores jp as DEFAULT_LANGUAGE in PlayerPrefs, saves it and reloads MainScreen.
 */
using UnityEngine;

public class JPEvents : MonoBehaviour {

    public void Start() {
        
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        PlayerPrefs.SetString("DEFAULT_LANGUAGE", "jp");
        PlayerPrefs.Save();
        Application.LoadLevelAsync("MainScreen");
    }

}
