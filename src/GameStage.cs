/*
 * Marks a map stage slot by stageNumber and hides the slot's own Image on Awake.
 */
using UnityEngine;

public class GameStage : MonoBehaviour {
	public int stageNumber;

	public GameStage () {
		
	}

	void Awake()
	{
		// invisible
		GetComponent<UnityEngine.UI.Image> ().enabled = false;
	}
}
