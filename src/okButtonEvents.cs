/*
 * Closes an item popup on OK. In endless or survival mode the item list is first reset. The first
 * time the gift key is absent, it destroys the item popup and, after a short delay, opens the
 * popular item popup in saga mode or the item popup otherwise. Later presses just refresh the item
 * dialog and close this popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class okButtonEvents : MonoBehaviour
{
    private GameObject popupItem;
    private ItemDialog itemDialog;

    void Awake()
    {
        popupItem = GameObject.FindGameObjectWithTag("PopupItem");
        // itemDialog stays null when no PopupItem is found; the OK handler then only closes this
        // popup.
        if (popupItem != null)
            itemDialog = popupItem.gameObject.GetComponentInChildren<ItemDialog>();
    }
    public void OnMouseUp(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if (GamePlay.mode == CommonConfig.ENDLESS_MODE || GamePlay.mode == CommonConfig.SURVIVAL_MODE)
            GamePlay.initItemList();

        if (popupItem != null)
        {
            // The gift key is missing only before the first OK, so this branch runs once.
            if (!PlayerPrefs.HasKey(CommonConfig.GIFT_KEY))
            {
                GameObject.Destroy(popupItem.gameObject);
                // The coroutine runs on this object, whose popup is destroyed only at the end of
                // WaitDelay.
                StartCoroutine("WaitDelay");
            }
            else
            {
                itemDialog.initItemDialog();
                GameObject.Destroy(transform.root.gameObject);
            }
            // Written after either branch, so later presses take the refresh path.
            PlayerPrefs.SetInt(CommonConfig.GIFT_KEY, 0);
            PlayerPrefs.Save();
        }
        else
        {
            GameObject.Destroy(transform.root.gameObject);
        }
    }

    IEnumerator WaitDelay()
    {
        yield return new WaitForSeconds(0.1f);

        if (GamePlay.mode == CommonConfig.SAGA_MODE)
            Instantiate(BundleManager.LoadPrefab("Popup_PopularItem_Prefab", "CommonPopup"));
        else
            Instantiate(BundleManager.LoadPrefab("Popup_Item_Prefab", "CommonPopup"));

        GameObject.Destroy(transform.root.gameObject);
    }
}
