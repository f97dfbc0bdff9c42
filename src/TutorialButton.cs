/*
 * Opens the tutorial popup, with its first tween running automatically after 0.1 seconds, and
 * resets the static TutorialControl step2 and step3 flags to false.
 */
using UnityEngine;

public class TutorialButton : MonoBehaviour {
    private TutorialControl _tutorial;
    private GameObject _panel;

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        GameObject tutorialPopup = Instantiate(BundleManager.LoadPrefab("Popup_Tutorial_Prefab", "CommonPopup")) as GameObject;
        dfTweenVector3 tutorialTween = tutorialPopup.GetComponentInChildren<dfTweenVector3>();
        tutorialTween.StartDelay = 0.1f;
        tutorialTween.AutoRun = true;

        TutorialControl.step2 = false;
        TutorialControl.step3 = false;
    }
}
