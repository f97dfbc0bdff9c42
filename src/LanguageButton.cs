using UnityEngine;

public class LanguageButton : MonoBehaviour {

    void Start() {
	}
	
    // Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Language popup loads from Resources, not from a bundle.
    /// </summary>
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Instantiate(Resources.Load("Prefabs/Popup_Language_Prefab", typeof(GameObject)));  
    }
}
