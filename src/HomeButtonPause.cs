/*
 * Clicking returns to MainScreen; in saga mode with DeltaDNA events on, a missionAbandoned event
 * is sent first.
 */
using UnityEngine;
using DeltaDNA;


public class HomeButtonPause : MonoBehaviour
{

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        if(GamePlay.mode == CommonConfig.SAGA_MODE && Config.DELTA_DNA_EVENT) {
			// isTutorial is true when the stage is a key of TUTORIAL_STAGE_INFO, and the same
			// converted stage string is sent as both name and ID.
			var eventParam = new EventBuilder()
				.AddParam("userLevel", Singleton<PlayerInfo>.instance.LevelInfo["level"])
				.AddParam("missionName",Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
				.AddParam("isTutorial",CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int)StageEngine.stage) == true? true : false)
				.AddParam("terminationReason","QUIT")
				.AddParam("missionID",Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()));
            
			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionAbandoned", eventParam);
		}
        Application.LoadLevelAsync("MainScreen");
    }
   
}
