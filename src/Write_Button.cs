/*
 * Marks the review as done in PlayerPrefs, asks PushEngine for the review gem reward, opens the
 * store page and destroys the popup after 0.25 seconds. ShowRewardGemPopup then opens one gem
 * reward popup per reward, with receive_name 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class Write_Button : MonoBehaviour {

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        PlayerPrefs.SetInt("REVIEW_DONE", 1);
        PlayerPrefs.Save();
        Singleton<PushEngine>.instance.GetGemFromReviewNotify(ShowRewardGemPopup);
        Application.OpenURL(CommonConfig.GOOGLE_PLAY_STORE_URL);
        Destroy(transform.root.gameObject, 0.25f);
    }

    void ShowRewardGemPopup(System.Collections.Generic.List<Reward> itemRewardList) {
        foreach (ItemReward item in itemRewardList) {
            GameObject popup = Instantiate(BundleManager.LoadPrefab("Popup_GemReward_Prefab", "CommonPopup")) as GameObject;
            ContainerRewardEvents container = popup.GetComponentInChildren<ContainerRewardEvents>();
            container.setReward(item.object_name, int.Parse(item.object_value), 1);
        }
        LoadingManager.HideLoading();
    }
}
