/*
 * Closes the item-selection tutorial when this object is destroyed in saga mode. On a tutorial
 * stage with no PlayerPrefs key marking it done, or on any other stage once the lucky draw count
 * is at least one, it finds the dialog by its Tutorial tag and calls CloseTutorial.
 */
using UnityEngine;

public class DestroyTutorial : MonoBehaviour {

    //child class destroyed 後做事情 override 的一次就好，沒有考慮到會 overwrite
    void OnDestroy()
    {
        // stage is a nullable int, so together these checks pass only when a stage is set and is
        // not 0.
        if(GamePlay.mode == CommonConfig.SAGA_MODE && StageEngine.stage != 0 && StageEngine.stage !=null){
            if (CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey((int)StageEngine.stage))
            {
                if (!(PlayerPrefs.HasKey("Tutorial_Stage_" + StageEngine.stage)))
                {
                    GameObject dialog = GameObject.FindGameObjectWithTag("Tutorial");
                    if (dialog != null)
                    {
                        GameItemTutorialEvent Event = dialog.GetComponentInChildren<GameItemTutorialEvent>();
                        Event.CloseTutorial();
                    }
                }
            }
            // 第一次使用sweeper必須要用，如果是用 lucky draw 引導，會因為trun off count而return null
            else if (CountLabelEvents.LuckyDrawCount >= 1)
            {
                GameObject dialog = GameObject.FindGameObjectWithTag("Tutorial");
                if (dialog != null)
                {
                    GameItemTutorialEvent Event = dialog.GetComponentInChildren<GameItemTutorialEvent>();
                    Event.CloseTutorial();
                }
            }
        }
    }
}
