/*
 * Shows play progress toward a lucky draw; the bar appears only from the display stage on, and its
 * maximum is the play count a draw costs.
 */
using UnityEngine;
using SmartLocalization;

public class ProgressBarLuckyDrawEvents : MonoBehaviour {

    private dfProgressBar _progressBar;

    public void Awake()
    {
        _progressBar = this.GetComponent<dfProgressBar>();
        // Visibility is decided once at Awake, so a stage change after that doesn't show or hide
        // the bar.
        if (ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_LUCKY_STAGE)
            _progressBar.IsVisible = true;
        else
            _progressBar.IsVisible = false;
        _progressBar.MaxValue = CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT;
    }

    // Use this for initialization
    public void Start () {
        RefreshLuckyDraw();
    }

    public void RefreshLuckyDraw()
    {
        _progressBar.Value = CountLabelEvents.PlayCount;
    }
}
