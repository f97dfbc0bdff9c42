/*
 * Returns to the Map scene from a game. The button is shown only in saga mode, and a click loads
 * Map and, when DeltaDNA events are on, reports a missionAbandoned event with the reason
 * RETURN_TO_MAP. OnTweenCompleted unpauses the game and destroys the popup's root.
 */
using UnityEngine;

public class btnMap : MonoBehaviour {
    private dfButton _button;
    public void Start() {
        _button = GetComponent<dfButton>();
        if (GamePlay.mode == CommonConfig.SAGA_MODE) {
            _button.Show();
        } else {
            _button.Hide();
        }
    }

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Application.LoadLevel("Map");
        if (Config.DELTA_DNA_EVENT) {
            DeltaDNA.EventBuilder eventBuilder = new DeltaDNA.EventBuilder();
            // LevelInfo must already hold a "level" key, or the indexer throws before the event is
            // sent.
            DeltaDNA.EventBuilder eventParams = eventBuilder.AddParam("userLevel", Singleton<PlayerInfo>.instance.LevelInfo["level"])
                        .AddParam("missionName", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
                        .AddParam("isTutorial", CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(StageEngine.stage.Value) == true)
                        .AddParam("terminationReason", "RETURN_TO_MAP")
                        .AddParam("missionID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()));
            Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionAbandoned", eventParams);
        }
	}
    public void OnTweenCompleted() {
        Pause.isPause = false;
        Destroy(transform.root.gameObject);
    }
}
