using UnityEngine;
using SmartLocalization;
using System.Collections.Generic;

public class MailBoxHit : MonoBehaviour
{
    public void Start()
    {

    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Shows the loading overlay before the message popup is created.
        LoadingManager.ShowLoading(false);
        GameObject popup = Instantiate(BundleManager.LoadPrefab("Popup_MessageHeart_Prefab", "CommonPopup")) as GameObject;
        showMessages(popup.GetComponentInChildren<dfScrollPanel>());
    }

    /// <summary>
    /// Fetches the inbox (new_cnt moves the badge) and lists it, item messages first; the reply hides
    /// the loading overlay.
    /// </summary>
    public static void showMessages(dfScrollPanel list)
    {
        Singleton<MessageEngine>.instance.retrieveMessages(delegate {
            List<ItemMessageInfo> messages = new List<ItemMessageInfo>(MessageEngine.itemMessageList);
            messages.AddRange(MessageEngine.messageList);
            list.Virtualize(messages);
            LoadingManager.HideLoading();
        });
    }
}
