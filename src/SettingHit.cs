/*
 * Opens the settings popup from the CommonPopup bundle when clicked.
 */
using UnityEngine;

public class SettingHit : MonoBehaviour {

	public void OnClick()
    {
        Instantiate(BundleManager.LoadPrefab("Popup_Setting_Prefab", "CommonPopup"));
    }
}
