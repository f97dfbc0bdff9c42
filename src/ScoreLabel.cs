/*
 * Shows a number on a TextMesh and/or dfLabel. When animate is on, it counts from the previous
 * target to a newly set Score over about animationTime seconds. Setting Score starts a frame
 * countdown, and Update moves currentScore toward the target while refreshing the text only on
 * every frameInterval-th count.
 */
using UnityEngine;

public class ScoreLabel : MonoBehaviour {

    private TextMesh text;
    private dfLabel _label;
    private int count;
    public static float animationTime = 1.0f;
    public static int frameInterval = 2;
    public bool animate;
    public static int scoreSortOrder = 100;
    public int targetScore;
    public float currentScore;


    void Awake() {
        _label = GetComponent<dfLabel>();
        text = GetComponent<TextMesh>();
        currentScore = 0;
        targetScore = 0;
        count = 0;
        // Below animation level 3 counting is forced off; otherwise the inspector value stands.
        if (CommonConfig.ANIMATION_LEVEL < 3) {
            animate = false;
        }
        if (text != null) {
            text.renderer.sortingOrder = scoreSortOrder;
        }
    }

    public int Score {
        get {
            return targetScore;	
        }
        set {
            if (animate) {
                // The frame count is time over recent frame time, rounded down to a multiple of
                // frameInterval. For example, 1 s at 0.016 s per frame with interval 2 gives
                // (int)31.25 * 2 = 62.
                count = (int) (animationTime/Time.smoothDeltaTime/frameInterval)*frameInterval;
            }else {
                count = 0;
            }
            // The count restarts from the old target rather than the displayed value, so a change
            // mid-count jumps the display first.
            currentScore = targetScore;
            targetScore = value;
        }
    }

    void Update() {
        if (count > 0) {
            // Each frame closes 1/count of the remaining gap, so the last step (count 1) lands
            // exactly on the target.
            currentScore = currentScore + (targetScore - currentScore) / count--;
        }else {
            currentScore = targetScore;
        }
        if (text!=null && text.text != currentScore.ToString("n0") &&(count % frameInterval) == 0) {
            text.text = currentScore.ToString("n0");
        }
        if (_label!=null && _label.Text != currentScore.ToString("n0") && (count % frameInterval) == 0) {
            _label.Text = currentScore.ToString("n0");
        }
    }

}
