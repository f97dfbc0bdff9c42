/*
 * Starts a normal spin on the parent SpinWheelContainer with bonus 1 when it can play. Otherwise
 * it resets the wheel's spin flags and hides the tutorial hand and the bonus spin button.
 */
using UnityEngine;

public class PlaySpinNormalButtonEvents : MonoBehaviour {

    private SpinWheelContainer wheelContainer;
    public dfSlicedSprite tutorialHand;

    // Use this for initialization
    public void Start () {
        wheelContainer = GetComponentInParent<SpinWheelContainer>();
    }
	
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        if (wheelContainer.canPlay) {
            wheelContainer.bonus = 1;
            wheelContainer.playSpin();
            // GetInt returns 0 for a missing key, so the hand shows until the spin tutorial key is
            // saved as nonzero.
            if (PlayerPrefs.GetInt(CommonConfig.TUTORIAL_SPIN_WHEEL_KEY) == 0) {
                tutorialHand.gameObject.SetActive(true);
            } else {
                tutorialHand.gameObject.SetActive(false);
            }
		} else {
            wheelContainer.isPlaySpin = false;
            wheelContainer.isStop = true;
            wheelContainer.canPlay = false;
            tutorialHand.gameObject.SetActive(false);
			wheelContainer.spinButtonBonus.Hide();
		}
}

}
