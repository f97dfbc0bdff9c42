/*
 * When its close tween completes, destroys the target object. In saga mode, on a stage whose item
 * tutorial has no completion key yet, it also closes the dialog tagged Tutorial.
 */
using UnityEngine;

public class btnItemCloseEvents : MonoBehaviour
{
	public GameObject go;
	public void Start(){

	}
	public void OnTweenCompleted()
	{
		Destroy(go);
		// GetValueOrDefault guards against a null stage before .Value is read.
		if(GamePlay.mode == CommonConfig.SAGA_MODE && StageEngine.stage.GetValueOrDefault() != 0 && CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(StageEngine.stage.Value) && !PlayerPrefs.HasKey("Tutorial_Stage_"+StageEngine.stage.Value)){
			GameObject tutorialDialog = GameObject.FindGameObjectWithTag("Tutorial");
			if(tutorialDialog != null){
				GameItemTutorialEvent tutorialEvent = tutorialDialog.GetComponentInChildren<GameItemTutorialEvent>();
				tutorialEvent.CloseTutorial();
			}

		}

	}
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{

	}

}
