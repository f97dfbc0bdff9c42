/*
 * Opens the stage ranking popup set up to send hearts: itemToSend and the list's action are both
 * set before Init is called.
 */
using UnityEngine;

public class StageRankingButton : MonoBehaviour {
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        MessageEngine.itemToSend = "heart";
        GameObject page = Instantiate(BundleManager.LoadPrefab("Popup_StageRanking_Prefab", "CommonPopup")) as GameObject;
        StageRankingListContainer containerList = page.GetComponentInChildren<StageRankingListContainer>();
        containerList.action = CommonConfig.SEND_ACTION;
        
        containerList.Init();
    }
}
