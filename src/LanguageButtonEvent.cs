/*
 * Saves the tapped language code under DEFAULT_LANGUAGE and acts on it. In the download scene it
 * spawns the bundle manager and closes the popup; elsewhere it closes the popup for the current
 * code or loads the download scene for a new one.
 */
using UnityEngine;

public class LanguageButtonEvent : MonoBehaviour {
	public string code_Language;

	public void Start () {
	}

	public void OnClick (dfControl control, dfMouseEventArgs mouseEvent)
	{
		if (Application.loadedLevelName.Equals ("DownloadAsset")) {
			PlayerPrefs.SetString ("DEFAULT_LANGUAGE", code_Language);
			PlayerPrefs.Save ();
			Instantiate (Resources.Load ("Prefabs/BundleManager",typeof(GameObject)));
			Destroy (transform.root.gameObject);
		} else {
			if (PlayerPrefs.GetString ("DEFAULT_LANGUAGE").Equals (code_Language)) {
				Destroy (transform.root.gameObject);
			} else {
				PlayerPrefs.SetString ("DEFAULT_LANGUAGE", code_Language);
				PlayerPrefs.Save ();
				Application.LoadLevelAsync ("DownloadAsset");
			}
		}
	}
	
	public void SetCodeLanguage (string code){
		code_Language = code;
	}
}
