/*
 * Sends a heart message to send_back, which SendHeartBackPanel sets. Loading shows until the
 * SendDone callback hides it and closes the popup.
 */
using UnityEngine;

public class SendHeartBackButton : MonoBehaviour {
    public string send_back;
    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        LoadingManager.ShowLoading(false);
        MessageEngine.itemToSend = "heart";
        Singleton<MessageEngine>.instance.sendMessage(send_back, SendDone);
    }

    public void SendDone() {
        LoadingManager.HideLoading();
        Destroy(transform.root.gameObject);
    }
}
