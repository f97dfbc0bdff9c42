/*
 * Opens the invite popup and requests the friend list. If FB.IsLoggedIn is false, it first runs
 * FBConnect.CallFBLogin and opens the popup from that call's callback.
 */
using UnityEngine;
using UnityEngine.UI;


public class InviteButtonEvents : MonoBehaviour
{
    public GameObject go;

    // Use this for initialization
    void Start()
    {

    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {

        if (!FB.IsLoggedIn)
        {
            FBConnect.CallFBLogin(() =>
                {
                    LoadPopupInvite();
                }
            );

        }
        else
        {
            LoadPopupInvite();
        }
    }

    void LoadPopupInvite()
    {
        LoadingManager.ShowLoading(false);
        // The popup is placed at this button's position and rotation.
        Instantiate(BundleManager.LoadPrefab("Popup_Invite_Prefab", "CommonPopup"), transform.position, transform.rotation);
        Singleton<FBEngine>.instance.retrieveFriendList(InviteHit.CheckFriends);
        // Removes the object assigned to go once the popup is up.
        Destroy(go);
    }
}
