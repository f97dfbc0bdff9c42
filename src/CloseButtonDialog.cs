/*
 * Closes the fruit detail dialog on click. If the claim-gem tutorial flag is 1, it also resets the
 * tutorial fruit-list type, destroys the object tagged PopupFruitList and records the gem claim in
 * PlayerPrefs.
 */
using UnityEngine;

public class CloseButtonDialog : MonoBehaviour {

    public void Start() {
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        transform.parent.GetComponent<FruitDetailDialog>().RemoveDialog();
        if (PlayerPrefs.GetInt("TUTORIAL_CLAIM_GEM") == 1) {
            Tutorial_ETC_Sagamap.tutorialFruitListType = 0;
            PlayerPrefs.SetInt("TUTORIAL_CLAIM_GEM", 0);
            PlayerPrefs.SetInt("GET_CLAIM_GEM", 1);
            PlayerPrefs.Save();
            Destroy(GameObject.FindGameObjectWithTag("PopupFruitList").gameObject);
            PlayerPrefs.SetInt("TUTORIAL_CLAIM_GEM", 0);
            PlayerPrefs.SetInt("GET_CLAIM_GEM", 1);
            PlayerPrefs.Save();
        }
    }
}
