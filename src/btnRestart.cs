/*
 * Restarts the current game from the pause menu. In saga mode a click opens the popular item popup
 * and, when DeltaDNA events are on, reports missionAbandoned with the reason RETRY. In other modes
 * it calls GamePlay.restart and raises restartClicked.
 */
using UnityEngine;

public class btnRestart : MonoBehaviour {
    private GamePlay _gameplay;
    public delegate void Callback();
    public event Callback restartClicked;

    // Init
    private void Awake() {
        // Needs an object tagged GamePlay with a GamePlay component when this awakes, or this line
        // throws.
        _gameplay = GameObject.FindGameObjectWithTag("GamePlay").GetComponent<GamePlay>();
        // After a restart the menu closes as after its tween.
        restartClicked += OnTweenCompleted;
    }
    
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        if (GamePlay.mode == CommonConfig.SAGA_MODE) {
            // The pause menu stays open in this branch.
            Instantiate(BundleManager.LoadPrefab("Popup_PopularItem_Prefab", "CommonPopup"));
            if (Config.DELTA_DNA_EVENT) {
                DeltaDNA.EventBuilder eventBuilder = new DeltaDNA.EventBuilder();
                DeltaDNA.EventBuilder eventParams = eventBuilder.AddParam("userLevel", Singleton<PlayerInfo>.instance.LevelInfo["level"])
                            .AddParam("missionName", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
                            .AddParam("isTutorial", CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(StageEngine.stage.Value) == true)
                            .AddParam("terminationReason", "RETRY")
                            .AddParam("missionID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()));
                Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionAbandoned", eventParams);
            }
        } else {
            _gameplay.restart();
            // Raised without a null check: the subscription made in Awake keeps the event
            // non-null, and any handlers added later run after OnTweenCompleted.
            restartClicked();
        }
    }
    
    public void OnTweenCompleted() {
        Pause.isPause = false;
        Destroy(transform.root.gameObject);
    }
}
