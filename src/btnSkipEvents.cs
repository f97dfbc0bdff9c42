/*
 * Skipping stores the stage's tutorial key, which GameTutorialMode checks before showing the
 * tutorial. It returns tutorial or normal play to the normal state and destroys the dialog.
 */
using UnityEngine;


public class btnSkipEvents : MonoBehaviour
{
	public GameObject dialog;

	public void Start ()
	{
	}

	
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		PlayerPrefs.SetInt("Tutorial_Stage_"+StageEngine.stage.Value, 1);
		if(GamePlay.state == (int) GamePlay.State.NORMAL || GamePlay.state == (int) GamePlay.State.TUTORIAL){
			GamePlay.state = (int) GamePlay.State.NORMAL;
		}
		Destroy(dialog);
		
	}
}
