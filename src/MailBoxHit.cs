using UnityEngine;
using SmartLocalization;

public class MailBoxHit : MonoBehaviour
{
    public void Start()
    {

    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Shows the loading overlay before the message popup is created.
        LoadingManager.ShowLoading(false);
        Instantiate(BundleManager.LoadPrefab("Popup_MessageHeart_Prefab", "CommonPopup"));
    }
}
