/*
 * Shows the lucky-draw button as active or gray and opens the lucky-draw popup when it is active.
 * RefreshLuckyDraw sets the state from PlayerPrefs and the current map stage, updates the badge,
 * and refreshes the progress bar and count label found under the same parent. Start runs it once.
 */
using UnityEngine;

public class btnLuckyDraw : MonoBehaviour {

    private dfButton buttonSprite;
    private ProgressBarLuckyDrawEvents progressBar;
    private CountLabelEvents countLabel;
    private dfLabel badge;
    private dfSlicedSprite badgeBG;
    private bool hasLuckyDraw;
    private dfSlicedSprite giftboxSlice;
	private dfTweenRotation _tween;

	/// <summary>
	/// giftboxObject and badgeObject must already be assigned when this runs, because components
	/// are cached from them here.
	/// </summary>
	public void Awake () {
        buttonSprite = GetComponent<dfButton>();
        badge = GetComponentInChildren<dfLabel>();
        badgeBG = badgeObject.GetComponentInChildren<dfSlicedSprite>();
        progressBar = this.transform.parent.GetComponentInChildren<ProgressBarLuckyDrawEvents>();
        countLabel = this.transform.parent.GetComponentInChildren<CountLabelEvents>();
        giftboxSlice = giftboxObject.GetComponent<dfSlicedSprite>();
		_tween = giftboxObject.GetComponent<dfTweenRotation> ();

	}

	public void Start () {
        RefreshLuckyDraw();
	}

    public GameObject giftboxObject;
    public GameObject badgeObject;

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        if (hasLuckyDraw)
        {
            GameObject luckyDrawPopup = Instantiate(BundleManager.LoadPrefab("LuckyDraw_Prefab", "CommonPopup")) as GameObject;
            luckyDrawPopup.GetComponentInChildren<ContainerEvents>().luckyDrawButton = this;

            //Close tutorial
            GameObject objTutorial = GameObject.FindGameObjectWithTag("Tutorial");
            // If a Tutorial-tagged object exists, its tutorial is closed after the popup is
            // created.
            if (objTutorial != null)
            {
                GameItemTutorialEvent tutorial = objTutorial.GetComponentInChildren<GameItemTutorialEvent>();
                tutorial.CloseTutorial();
            }
        }
    }

    public void RefreshLuckyDraw()
    {
        // The button is active when the stored play count reaches LUCKY_DRAW_GAME_PLAY_COUNT, or
        // when the gift key was never stored and the current stage is at least
        // DISPLAY_LUCKY_STAGE.
        if (PlayerPrefs.GetInt("LuckyDraw") >= CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT || (
            !PlayerPrefs.HasKey(CommonConfig.GIFT_KEY) && ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_LUCKY_STAGE))
        {
            SetEnable(true);
        }
        else
        {
            SetEnable(false);
        }

        badge.Text = CountLabelEvents.LuckyDrawCount.ToString();
        progressBar.RefreshLuckyDraw();
        countLabel.RefreshLuckyDraw();
    }

    private void SetEnable(bool isEnable)
    {
        hasLuckyDraw = isEnable;
        badgeBG.IsVisible = hasLuckyDraw;

        if (hasLuckyDraw)
        {
            buttonSprite.IsEnabled = true;
            buttonSprite.BackgroundSprite = "bonus-btn";
            giftboxSlice.SpriteName = "gift-active-new";
			_tween.Play ();
        }
        else
        {
			// The tween is reset and stopped and the rotation set to zero, so a disabled giftbox
			// stands upright rather than frozen at an angle.
			_tween.Reset ();
			_tween.Stop ();
			giftboxObject.transform.eulerAngles = new Vector3 (0, 0, 0);
            buttonSprite.IsEnabled = false;
            buttonSprite.BackgroundSprite = "bonus-btn-disable";
            giftboxSlice.SpriteName = "gift-gray-new";
        }
    }
}
