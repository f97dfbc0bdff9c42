/*
 * Clicking opens the credit popup by instantiating its prefab from the CommonPopup bundle.
 */
using UnityEngine;

public class CreditButton : MonoBehaviour {

    void Start() {
    }
    void Update() {
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Instantiate(BundleManager.LoadPrefab("Popup_Credit_Prefab", "CommonPopup"));
    }
}
