/*
 * Pauses the game: a click sets Pause.isPause and opens the pause popup at this button's position.
 * In saga mode, Update keeps the button disabled while an object tagged Tutorial exists, searching
 * for it each frame, and enables the button for good once none is found.
 */
using UnityEngine;

public class btnPause : MonoBehaviour {
    public GameObject tutorialObj;
    private dfSlicedSprite _slicedSprite;
    private bool checkOutTutorial;
    public void Start() {
        _slicedSprite = GetComponent<dfSlicedSprite>();
        if (tutorialObj == null && GamePlay.mode == CommonConfig.SAGA_MODE) {
            tutorialObj = GameObject.FindGameObjectWithTag("Tutorial");
        }        
    }

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        Pause.isPause = true;
        Instantiate(BundleManager.LoadPrefab("Popup_Pause_Prefab", "CommonPopup"), transform.position, transform.rotation);
        LogManager.Log("Game Pause");

	}

    public void Update() {
        if (!checkOutTutorial && GamePlay.mode == CommonConfig.SAGA_MODE) {
            if (tutorialObj != null || tutorialObj == null) {
                _slicedSprite.IsEnabled = false;
                tutorialObj = GameObject.FindGameObjectWithTag("Tutorial");
            }

            if (tutorialObj == null) {
                _slicedSprite.IsEnabled = true;
                // Set once, so later tutorials no longer disable the button.
                checkOutTutorial = true;
            }
        }        
    }
}
