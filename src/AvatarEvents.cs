/*
 * Opens the user profile popup for a ranking entry when clicked in the Map scene, passing along
 * the ranking held by the parent StageRankingEvents.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AvatarEvents : MonoBehaviour
{
    private StageRankingEvents stageRankingEvent;

    // Use this for initialization
    void Start()
    {
    }

    public void Awake()
    {
        // Cached once in Awake, so every click reads the ranking of the same parent.
        stageRankingEvent = GetComponentInParent<StageRankingEvents>();
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Any other loaded scene makes the click do nothing.
        if (Application.loadedLevelName.Equals("Map"))
        {
            GameObject newPopup = Instantiate(BundleManager.LoadPrefab("Popup_UserProfile_Prefab", "CommonPopup")) as GameObject;
            newPopup.GetComponentInChildren<UserProfileDialogEvents>().fromStageRanking = true;
            newPopup.GetComponentInChildren<UserProfileDialogEvents>().stageRanking = stageRankingEvent.stageRanking;
        }
    }
}
