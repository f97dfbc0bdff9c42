/*
 * On click, opens the share popup loaded from the CommonPopup bundle; Start does nothing.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour {
	
	void Start () {
	}
	
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {

        Instantiate(BundleManager.LoadPrefab("Popup_Share_Prefab", "CommonPopup"));
    }
}
