/*
 * Drives the out-of-move popup. Awake caches the child panels, buy button and icons and wires
 * handlers onto two events. Start sets which item the button sells. Update waits until GamePlay
 * has chosen an out-of-move action and then acts once. For logged-in players given an offer, it
 * shows the icons and the panels that compare the score with the best or a friend's, then raises
 * OutOfMoveEvent; in every other case it raises ContinueEvent.
 */
using UnityEngine;

public class OutOfMove : MonoBehaviour {

    public delegate void PopupEventHandler();

    private DifferentScorePanel differentScorePanel;
    private EqualScorePanel equalScorePanel;
    private HighScorePanel highScorePanel;
    private FriendHighScorePanel friendHighScorePanel;
    private btnBuyItem buyItemBtn;
    private ReverseIcon[] reverseIconList;
    private ExtraTimeIcon[] extraTimeIconList;
    private GamePlay gamePlay;

    public GameObject popUpBar;
    /// <summary>
    /// Becomes true only in Update's offer branch; SoundPlay passes it on to the sound.
    /// </summary>
    private bool isPlay;
    /// <summary>
    /// Makes Update handle the action in one frame only.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Raising an event with no subscriber would throw, but Awake subscribes at least one handler
    /// to each event in every mode.
    /// </summary>
    private PopupEventHandler continueHandlers;
    public event PopupEventHandler ContinueEvent
    {
        add { continueHandlers += value; }
        remove { continueHandlers -= value; }
    }

    private PopupEventHandler outOfMoveHandlers;
    public event PopupEventHandler OutOfMoveEvent
    {
        add { outOfMoveHandlers += value; }
        remove { outOfMoveHandlers -= value; }
    }

	private void Awake () {
        this.differentScorePanel = GetComponentInChildren<DifferentScorePanel>();
        this.equalScorePanel = GetComponentInChildren<EqualScorePanel>();
        this.highScorePanel = GetComponentInChildren<HighScorePanel>();
        this.friendHighScorePanel = GetComponentInChildren<FriendHighScorePanel>();
        this.buyItemBtn = GetComponentInChildren<btnBuyItem>();
        this.reverseIconList = GetComponentsInChildren<ReverseIcon>();
        this.extraTimeIconList = GetComponentsInChildren<ExtraTimeIcon>();
        if (PlayerInfo.IsLoggedIn)
        {
            // Only logged-in players get the bar; OnDestroy removes it.
            this.popUpBar = Instantiate(BundleManager.LoadPrefab("Popup_Bar_Prefab", "CommonPopup")) as GameObject;
        }

        // Needs a scene object named GamePlay that carries a GamePlay component.
        this.gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
        this.isPlay = false;
        this.isInit = false;
        // A plain end shows the result; an offer also shows the continue button with its sound.
        // A lost saga stage has no result to count up: its panel keeps the continue button.
        OutOfMoveEvent += buyItemBtn.GetComponent<dfControl>().Show;
        OutOfMoveEvent += SoundPlay;
        if (GamePlay.mode == CommonConfig.SAGA_MODE)
        {
            ContinueEvent += buyItemBtn.GetComponent<dfControl>().Show;
            // The early return means no GameOver is looked up in saga mode.
            return;
        }
        GameOver gameOver = GetComponentInChildren<GameOver>();
        // Outside saga mode, GameOver.run is on both events, so it runs whichever branch Update
        // takes.
        ContinueEvent += gameOver.run;
        OutOfMoveEvent += gameOver.run;
	}

    private void Start()
    {
        // Runs after Awake, so buyItemBtn is already assigned; mode 1 sells a revive, mode 2 and
        // a saga stage with a countdown sell extra time, other saga stages keep the extra move.
        this.buyItemBtn.useItemAfterBought = true;
        if (PlayerInfo.IsLoggedIn)
        {
            if (GamePlay.mode == CommonConfig.ENDLESS_MODE)
            {
                this.buyItemBtn.buyItemName = "revive";
            }
            else if (GamePlay.mode == CommonConfig.SURVIVAL_MODE || (GamePlay.mode == CommonConfig.SAGA_MODE && GamePlay.initialCountdown > 0))
            {
                this.buyItemBtn.buyItemName = "extra_time";
            }
            // Runs for every logged-in player, even when neither branch changed the name.
            this.buyItemBtn.updateButtonDisplay();
        }
    }

	// Update is called once per frame
	void Update () {
        // Polls each frame until outOfMoveAction is set; a logged-in player also waits until
        // NewRank is non-null.
        if (!isInit && gamePlay.outOfMoveAction != null)
        {
            if (!PlayerInfo.IsLoggedIn || gamePlay.scoreManager.NewRank != null)
            {
                int value = (int)gamePlay.outOfMoveAction;

                // Set before branching, so later frames skip this block.
                this.isInit = true;
                // Guests always take the continue path, whatever the action.
                if (value != (int) GamePlay.OutOfMoveAction.NORMAL && PlayerInfo.IsLoggedIn)
                {
                    this.isPlay = true;
                    if (GamePlay.mode == CommonConfig.ENDLESS_MODE)
                    {
                        foreach (ReverseIcon item in reverseIconList)
                        {
                            item.setVisible(true);
                        }
                    }
                    else if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
                    {
                        foreach (ExtraTimeIcon item in extraTimeIconList)
                        {
                            item.setVisible(true);
                        }
                    }

                    // 画面の表示
                    if (value == (int) GamePlay.OutOfMoveAction.NEAR_BEST_SCORE || value == (int) GamePlay.OutOfMoveAction.TIE_BEST_SCORE)
                    {
                        this.highScorePanel.Score = gamePlay.scoreManager.BestScore;
                        this.highScorePanel.setVisible(true);
                        this.friendHighScorePanel.setVisible(false);
                        // Remaining gap to the best: best 1200, score 900 and bonus 200 give 100;
                        // the value is also set in the tie case, where its panel stays hidden.
                        this.differentScorePanel.Score = gamePlay.scoreManager.BestScore - (gamePlay.scoreManager.Score + gamePlay.scoreManager.Bonus);
                    }
                    else if (value == (int) GamePlay.OutOfMoveAction.NEAR_FRIEND_SCORE || value == (int) GamePlay.OutOfMoveAction.TIE_FRIEND_SCORE)
                    {
                        this.friendHighScorePanel.FriendRanking = gamePlay.scoreManager.NextNearestFriendRanking;
                        this.friendHighScorePanel.setVisible(true);
                        this.highScorePanel.setVisible(false);
                        // Same gap, measured against the next nearest friend's score.
                        this.differentScorePanel.Score = gamePlay.scoreManager.NextNearestFriendRanking.score - (gamePlay.scoreManager.Score + gamePlay.scoreManager.Bonus);
                    }

                    // NEAR actions show the gap panel, TIE actions the equal-score panel.
                    if (value == (int) GamePlay.OutOfMoveAction.NEAR_BEST_SCORE || value == (int) GamePlay.OutOfMoveAction.NEAR_FRIEND_SCORE)
                    {
                        // ベストのときと順位更新したとき
                        this.differentScorePanel.setVisible(true);
                        this.equalScorePanel.setVisible(false);
                    }
                    else
                    {
                        this.differentScorePanel.setVisible(false);
                        this.equalScorePanel.setVisible(true);
                    }

                    // Runs the handlers Awake wired: show the button, play the sound and, outside
                    // saga mode, run GameOver.
                    outOfMoveHandlers();
                }
                else
                {
                    continueHandlers();
                }

                // Hides the loading indicator in both branches.
                LoadingManager.HideLoading();
            }
        }
	}

    // Out of Moveダイヤログの効果音を再生
    public void SoundPlay()
    {
        AudioClip audio = BundleManager.LoadAudioClip("out_of_move", "SFX");
        GameObject soundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
        GameSound sound = soundObject.GetComponent<GameSound>();
        sound.SoundClip = audio;
        sound.SoundVolume = CommonConfig.SOUND_VOLUME;
        sound.SoundType = CommonConfig.FX_MODE;
        sound.SoundDestroy = true;
        // Plays only if Update has already set isPlay; a call at any other time sets Play to
        // false.
        sound.Play = isPlay;
    }

    private void OnDestroy()
    {
        // The check covers guests, for whom Awake creates no bar.
        if (popUpBar != null)
        {
            Destroy(popUpBar);
        }
    }
}
