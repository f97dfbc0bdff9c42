using UnityEngine;

/// <summary>
/// Opens the heart shop popup.
/// </summary>
public class btnBuyHeart : MonoBehaviour {

    // Defines what happens when the button is clicked.
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Instantiate(BundleManager.LoadPrefab("Popup_HeartShopV2_Prefab", "CommonPopup"));
    }
}
