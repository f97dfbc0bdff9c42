using UnityEngine;

/// <summary>
/// A mode button of the main screen's mode panel: sets the mode, then opens the item popup for
/// endless and survival, or the map for saga.
/// </summary>
public class ModeButtonEvents : MonoBehaviour {

    public int mode;

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        GamePlay.mode = mode;
        if (mode == (int) GamePlay.Mode.SAGA)
        {
            Application.LoadLevel("Map");
        }
        else
        {
            GameObject.Instantiate(BundleManager.LoadPrefab("Popup_Item_Prefab", "CommonPopup"));
        }
    }
}
