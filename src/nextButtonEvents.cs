/*
 * On click, advances to the next stage: sets tutorial fruit type 2 after a claimed gem tutorial,
 * increments the stage and reloads Map with auto-start.
 */
using UnityEngine;

public class nextButtonEvents : MonoBehaviour {

	// Use this for initialization
	public void Start ()
    {
    }

    public void OnClick (dfControl control, dfMouseEventArgs mouseEvent){

        if (PlayerPrefs.GetInt("TUTORIAL_CLAIM_GEM") == 1)
        {
            Tutorial_ETC_Sagamap.tutorialFruitListType = 2;
        }
        TrackController.checkAds = int.Parse(TrackController.SAGA_FINISH);
        StageEngine.stage++;
        StageEngine.isNeedAutoStart = true;
        Application.LoadLevel("Map");

    }
}
