/*
 * Each frame once the gem-claim tutorial flag is 1, the list whose type matches the saga map's
 * current tutorial type disables its buttons and shows its hand. All other lists re-enable their
 * buttons and hide their hands.
 */
using UnityEngine;

public class TutorialFruitListInSagaMap : MonoBehaviour {
	public GameObject tutorialHand;
	public dfButton[] disableButton;
	public int tutorialFruitListType;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(PlayerPrefs.GetInt("TUTORIAL_CLAIM_GEM") == 1){
			if(Tutorial_ETC_Sagamap.tutorialFruitListType == tutorialFruitListType){
				Tutorial_ETC_Sagamap.DisableList(disableButton);
				Tutorial_ETC_Sagamap.SetShowHand(tutorialHand);
			}
			else{
				Tutorial_ETC_Sagamap.EnableList(disableButton);
				Tutorial_ETC_Sagamap.SetHideHand(tutorialHand);
			}
		}
	}
}
