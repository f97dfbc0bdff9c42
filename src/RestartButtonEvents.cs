/*
 * Handles the replay button. A click first runs TrackController's ads check, then opens the
 * popular-item popup in saga mode or the item popup otherwise. OnTweenCompleted removes the
 * enclosing popup and any friend-rank popup.
 */
using UnityEngine;

public class RestartButtonEvents : MonoBehaviour {

    public GameObject parentGameObject;
	private GameObject frienfRankGameObject;
	public delegate void Callback();
	
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        TrackController.CheckAdsEvent();
        // In saga mode a replay goes through the popular-item popup. Other modes use the item
        // popup.
        if (GamePlay.mode == (int) GamePlay.Mode.SAGA)
        {
            GameObject.Instantiate(BundleManager.LoadPrefab("Popup_PopularItem_Prefab", "CommonPopup"));
            
            if (TrackController.IS_FUSEBOX_START_SESSION && StageEngine.stage.HasValue) {
                // The per-stage replay count is kept under "Stage replayed" plus the stage number.
                // It starts at 1 when the key is absent and otherwise increments, then is saved
                // and sent. For example, a second replay of stage 3 sends 2.
                PlayerPrefs.SetInt("Stage replayed"+StageEngine.stage.ToString(),!PlayerPrefs.HasKey("Stage replayed"+StageEngine.stage.ToString())?1:PlayerPrefs.GetInt("Stage replayed"+StageEngine.stage.ToString())+1);
                PlayerPrefs.Save();
                Singleton<TrackController>.instance.sendEvent("Stage replayed", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Replayed for", PlayerPrefs.GetInt("Stage replayed"+StageEngine.stage.ToString()));
            }

        }else {
            GameObject.Instantiate(BundleManager.LoadPrefab("Popup_Item_Prefab", "CommonPopup"));
        }
    }
	
    public void OnTweenCompleted() {
        // The tag lookup runs twice: once to test and once to destroy.
        if (GameObject.FindGameObjectWithTag("PopupFriendRank") != null) {
            Destroy(GameObject.FindGameObjectWithTag("PopupFriendRank").gameObject);
        }
        Destroy(parentGameObject);
    }
    
}
