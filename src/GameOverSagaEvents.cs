/*
 * Runs the end-of-stage screen for both outcomes, reading the result from the scene's GamePlay
 * score manager. Awake counts the game over and hides the popup for the other outcome. On a loss,
 * Awake also records booster use and sends failure analytics at once. Start creates the top bar
 * one frame later, and OnDestroy removes it. Update does one-time work on its first frame (social
 * popups, achievements, sound), then on a win waits until a star count exists and sends completion
 * analytics once. Many reports happen only once because a PlayerPrefs key is written after sending
 * and checked before.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameOverSagaEvents : MonoBehaviour {
	
	private GamePlay gamePlay;
	public dfSlicedSprite PopupWin;
	public dfSlicedSprite PopupLose;

    public int stageShowReview = 6;

    /// <summary>
    /// Makes the first-frame block in Update run once per screen; reset in Awake.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Set when the win analytics are sent so later frames skip them, since Update keeps running
    /// while the screen is up.
    /// </summary>
    private bool isSendEvent = false;

    public bool checkFirstShow = false;

    /// <summary>
    /// Filled on the first Update after a win: currentTime from the clock, timeDay from the stored
    /// REVIEW_TIME_DAY ticks.
    /// </summary>
    public System.DateTime currentTime, timeDay;


    /// <summary>
    /// Top bar created by StartPopupBar; kept so OnDestroy can destroy it along with this screen.
    /// </summary>
    private GameObject barObject;

	// Use this for initialization
	public void Awake () {
        isInit = false;
        isSendEvent = false;

		// Needs a scene object named GamePlay carrying a GamePlay component; if Find returns null,
		// GetComponent throws a NullReferenceException.
		gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
        // Counts every game over screen, won or lost: a missing key starts at 1, otherwise the
        // count rises by one, e.g. 4 becomes 5.
        PlayerPrefs.SetInt("COUNT_SAGA_GAMEOVER_KEY", !PlayerPrefs.HasKey("COUNT_SAGA_GAMEOVER_KEY") ? 1 : PlayerPrefs.GetInt("COUNT_SAGA_GAMEOVER_KEY") + 1);
        PlayerPrefs.Save();

		// A win marks a tutorial stage as done and hides only the lose popup; everything else in
		// this method is the loss path.
		if (gamePlay.scoreManager.IsWin.Value) {

            if (CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int)StageEngine.stage) || CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey((int)StageEngine.stage))
            {
                // The key is per stage, e.g. stage 3 writes Tutorial_Stage_3.
                PlayerPrefs.SetInt("Tutorial_Stage_" + StageEngine.stage, 1);
            }


			PopupLose.gameObject.SetActive(false);
		} else {
            // Marks the ads context as a stage failure by parsing the SAGA_FAIL string constant as
            // an int.
            TrackController.checkAds = int.Parse(TrackController.SAGA_FAIL);
            if (TrackController.IS_FUSEBOX_START_SESSION)
            {
                // First-session step reporting happens only when the session count is 1 and this
                // stage has a mapped step name, and only once, because the step name itself is
                // then stored as a PlayerPrefs key.
                if (Singleton<TrackController>.instance.getSessionCount() == 1)
                {
                    if (Singleton<TrackController>.instance.eventFailDictionary.ContainsKey((int)StageEngine.stage) && !PlayerPrefs.HasKey(Singleton<TrackController>.instance.eventFailDictionary[(int)StageEngine.stage]))
                    {
                        // Time spent is the difference between now and the first recorded
                        // timestamp, cast to float.
                        Singleton<TrackController>.instance.sendEvent("First session", "Steps", Singleton<TrackController>.instance.eventFailDictionary[(int)StageEngine.stage], "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                        PlayerPrefs.SetInt(Singleton<TrackController>.instance.eventFailDictionary[(int)StageEngine.stage], 1);
                        PlayerPrefs.Save();
                    }
                }

                foreach (string itemName in TrackController.ITEM_LIST_NAME)
                {
                    // While this item's winning-game report for the stage is still unsent (its
                    // check key absent), the per-stage winning-game count is set to 0; the win
                    // path in Update reads that count when sending the report.
                    if (!PlayerPrefs.HasKey("CheckStage finished uniqueused_winning game" + StageEngine.stage + itemName))
                    {
                        PlayerPrefs.SetInt("Stage finished uniqueused_winning game" + StageEngine.stage + itemName, 0);
                        PlayerPrefs.Save();
                    }

                    // Items found in the tracker's use list are flagged as bought and used in a
                    // failed game, both globally and for this stage.
                    if (Singleton<TrackController>.instance.useItemList.ContainsKey(itemName))
                    {
                        PlayerPrefs.SetInt("Boosters bought" + itemName + "Failed or not", 1);
                        PlayerPrefs.SetInt(itemName + " boughtFailed or not" + StageEngine.stage.ToString(), 1);
                        PlayerPrefs.SetInt(itemName + " usedFailed or not" + StageEngine.stage.ToString(), 1);
                        PlayerPrefs.Save();

                    }

                }

                // The single booster name is flagged the same way, then cleared so it is not
                // counted again on a later game over.
                if (Singleton<TrackController>.instance.boosterName != null)
                {
                    PlayerPrefs.SetInt("Boosters bought" + Singleton<TrackController>.instance.boosterName + "Failed or not", 1);
                    PlayerPrefs.SetInt(Singleton<TrackController>.instance.boosterName + " boughtFailed or not" + StageEngine.stage.ToString(), 1);
                    PlayerPrefs.SetInt(Singleton<TrackController>.instance.boosterName + " usedFailed or not" + StageEngine.stage.ToString(), 1);
                    Singleton<TrackController>.instance.boosterName = null;
                    PlayerPrefs.Save();

                }

                // Per-stage game over counter: 1 on the first loss, then one more each time; the
                // win path reports it as the Game over value.
                PlayerPrefs.SetInt("Stage finished unique" + "Game over" + StageEngine.stage, !PlayerPrefs.HasKey("Stage finished unique" + "Game over" + StageEngine.stage) ? 1 : PlayerPrefs.GetInt("Stage finished unique" + "Game over" + StageEngine.stage) + 1);
                PlayerPrefs.Save();

                // First die is sent only once per stage, guarded by its own key.
                if (!PlayerPrefs.HasKey("First die" + "Stage ID" + StageEngine.stage))
                {
                    Singleton<TrackController>.instance.sendEvent("First die", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Session", Singleton<TrackController>.instance.getSessionCount());
                    PlayerPrefs.SetInt("First die" + "Stage ID" + StageEngine.stage, 1);
                    PlayerPrefs.Save();
                }

                // Sends three Stage failed events, one per reason, each carrying 1 only for the
                // matching reason, e.g. OUT_OF_MOVE gives 0, 1, 0.
                if (Singleton<TrackController>.instance.loseReason != null)
                {
                    Singleton<TrackController>.instance.sendEvent("Stage failed", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "No more free space", Singleton<TrackController>.instance.loseReason == (int) GamePlay.LoseReason.NO_MOVE ? 1 : 0);
                    Singleton<TrackController>.instance.sendEvent("Stage failed", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Out of moves", Singleton<TrackController>.instance.loseReason == (int) GamePlay.LoseReason.OUT_OF_MOVE ? 1 : 0);
                    Singleton<TrackController>.instance.sendEvent("Stage failed", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Out of time", Singleton<TrackController>.instance.loseReason == (int) GamePlay.LoseReason.OUT_OF_TIME ? 1 : 0);
                }


            }

            if (Config.DELTA_DNA_EVENT)
            {
                // Maps the game's lose reason to a name; it stays empty if none of the three
                // reasons matches.
                string terminationReason = string.Empty;
                if (gamePlay.loseReason.Value == (int) GamePlay.LoseReason.NO_MOVE)
                {
                    terminationReason = "OUT_OF_SPACE";
                }
                else if (gamePlay.loseReason.Value == (int) GamePlay.LoseReason.OUT_OF_MOVE)
                {
                    terminationReason = "OUT_OF_MOVE";
                }
                else if (gamePlay.loseReason.Value == (int) GamePlay.LoseReason.OUT_OF_TIME)
                {
                    terminationReason = "OUT_OF_TIME";
                }
                // Defaults to 0 when LevelInfo has no level entry.
                int userLevel = 0;
                if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
                {
                    userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
                }

                // Gold balance is the gem count or 0 when missing; the design group is Default
                // when none is stored for this stage.
                DeltaDNA.EventBuilder dnaEventBuilder = new DeltaDNA.EventBuilder()
                    .AddParam("clientVersion", BundleVersionBindings.BundleVersion)
                    .AddParam("userLevel", userLevel)
                    .AddParam("missionName", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
                    .AddParam("missionID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
                    .AddParam("isTutorial", CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int)StageEngine.stage) ? true : false)
                    .AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey("gem") ? Singleton<PlayerInfo>.instance.PlayerItem["gem"] : 0)
                    .AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount)
                    .AddParam("levelDesignGroup", !Singleton<TrackController>.instance.parameterValue.ContainsKey(CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()) ? "Default" : Singleton<TrackController>.instance.parameterValue[CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()])
                    .AddParam("terminationReason", terminationReason);

                Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionFailed", dnaEventBuilder);
            }

            PopupWin.gameObject.SetActive(false);
		}
	}

    public void Start()
    {
        // Runs the bar coroutine, which creates the bar only for a logged-in player.
        StartCoroutine(StartPopupBar());
    }


    IEnumerator StartPopupBar()
    {
        // Waits until the current frame has finished rendering before loading and creating the bar
        // prefab.
        yield return new WaitForEndOfFrame();
        if (PlayerInfo.IsLoggedIn)
        {
            barObject = Instantiate(BundleManager.LoadPrefab ("Popup_Bar_Prefab", "CommonPopup")) as GameObject;
        }

        
    }

	void Update ()
    {
        // First frame only: choose the social popup, report stage achievements and play the result
        // sound.
        if (!isInit)
        {   
            isInit = true;

			if (gamePlay.scoreManager.IsWin.Value)
            {
                currentTime = new System.DateTime(System.DateTime.Now.Ticks);
                // Reads stored ticks; a missing key parses "0" as 0 ticks, the minimum DateTime
                // value.
                timeDay = new System.DateTime(long.Parse(PlayerPrefs.GetString("REVIEW_TIME_DAY", "0")));
                //Popup guest fb connect when user finished one of the configured stages
                if (GuestConnect.IsLoggedIn && PlayerPrefs.GetInt("GUEST_MODE_CHECK") < CommonConfig.GUEST_MODE_STAGE.Length && !FB.IsLoggedIn)
                {
                    for (int i = 0; i < CommonConfig.GUEST_MODE_STAGE.Length; i++)
                    {
                        // Only the entry at the current index counts, e.g. with GUEST_MODE_CHECK
                        // at 1 the popup shows on stage GUEST_MODE_STAGE[1] and the index moves to
                        // 2.
                        if (StageEngine.stage == CommonConfig.GUEST_MODE_STAGE[i] && PlayerPrefs.GetInt("GUEST_MODE_CHECK") == i)
                        {
                            PlayerPrefs.SetInt("GUEST_MODE_CHECK", i + 1);
                            PlayerPrefs.Save();
                            Instantiate(BundleManager.LoadPrefab("Popup_ConnectFB_Prefab", "CommonPopup"));
                            break;
                        }
                    }
                }else if(FB.IsLoggedIn && !PlayerPrefs.HasKey("FB_MORE_SHOW_STAGE_CHECK" + StageEngine.stage)){
                    // A player logged in to Facebook gets the more-Facebook popup once per listed
                    // stage, marked by a per-stage key.
                    for (int j = 0; j < CommonConfig.FB_MORE_SHOW_STAGE.Length; j++)
                    {
                        if (StageEngine.stage == CommonConfig.FB_MORE_SHOW_STAGE[j])
                        {
                            PlayerPrefs.SetInt("FB_MORE_SHOW_STAGE_CHECK" + StageEngine.stage, 1);
                            PlayerPrefs.Save();
                            Instantiate(BundleManager.LoadPrefab("Popup_MoreFB_Prefab", "CommonPopup"));
                            break;
                        }
                    }
                }

                // An achievement counts as unreported while its value is 99 or less (0 if never
                // set); after reporting it is set to 100 so it is not sent again.
                if (PlayerPrefs.GetInt(CommonConfig.ACHIEVEMENT_STAGE_20) <= 99)
                {
                    if (StageEngine.stage == 20 && GameCenterEngine.isPlayerAuthed)
                    {
                        Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_STAGE_20_ANDROID);
                        PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_STAGE_20, 100);
                        PlayerPrefs.Save();
                    }
                }
                if (PlayerPrefs.GetInt(CommonConfig.ACHIEVEMENT_STAGE_40) <= 99)
                {
                    if (StageEngine.stage == 40 && GameCenterEngine.isPlayerAuthed)
                    {
                        Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_STAGE_40_ANDROID);
                        PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_STAGE_40, 100);
                        PlayerPrefs.Save();
                    }
                }
                if (PlayerPrefs.GetInt(CommonConfig.ACHIEVEMENT_STAGE_60) <= 99)
                {
                    if (StageEngine.stage == 60 && GameCenterEngine.isPlayerAuthed)
                    {
                        Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_STAGE_60_ANDROID);
                        PlayerPrefs.SetInt(CommonConfig.ACHIEVEMENT_STAGE_60, 100);
                        PlayerPrefs.Save();
                    }
                }
                // Win sound; a loss plays Cry instead.
                PlaySound ("StageClear");
            } else {
                PlaySound("Cry");
            }
        }   
        
		// Checked every frame after a win until the star count becomes available; isSendEvent then
		// limits the reports to a single send.
		if (gamePlay.scoreManager.IsWin.Value) {
            if (gamePlay.scoreManager.Star != null && !isSendEvent)
            {
                // Sending event complete stage with DELTA DNA
                isSendEvent = true;
                if (TrackController.IS_FUSEBOX_START_SESSION)
                {
                    // Same first-session step reporting as the loss path, using the finish step
                    // map, plus a one-time total of losses for mapped stages.
                    if (Singleton<TrackController>.instance.getSessionCount() == 1)
                    {
                        if (Singleton<TrackController>.instance.eventFinishDictionary.ContainsKey((int)StageEngine.stage) && !PlayerPrefs.HasKey(Singleton<TrackController>.instance.eventFinishDictionary[(int)StageEngine.stage]))
                        {
                            Singleton<TrackController>.instance.sendEvent("First session", "Steps", Singleton<TrackController>.instance.eventFinishDictionary[(int)StageEngine.stage], "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                            PlayerPrefs.SetInt(Singleton<TrackController>.instance.eventFinishDictionary[(int)StageEngine.stage], 1);
                            PlayerPrefs.Save();
                        }
                        if (Singleton<TrackController>.instance.eventFinishGameOverDictionary.ContainsKey((int)StageEngine.stage) && !PlayerPrefs.HasKey(Singleton<TrackController>.instance.eventFinishGameOverDictionary[(int)StageEngine.stage]))
                        {
                            Singleton<TrackController>.instance.sendEvent("First session", "Steps", Singleton<TrackController>.instance.eventFinishDictionary[(int)StageEngine.stage], "Game over", Singleton<PlayerInfo>.instance.totalLose);
                            PlayerPrefs.SetInt(Singleton<TrackController>.instance.eventFinishGameOverDictionary[(int)StageEngine.stage], 1);
                            PlayerPrefs.Save();

                        }

                        // For each item, three one-time reports: the lifetime count, this stage's
                        // count and this stage's winning-game count. Each check key is written
                        // even when no count existed, so that report is not attempted again.
                        foreach (string itemName in TrackController.ITEM_LIST_NAME)
                        {
                            if (!PlayerPrefs.HasKey("CheckStage finished uniqueused_lifetime" + itemName))
                            {
                                if (PlayerPrefs.HasKey("Stage finished uniqueused_lifetime" + itemName))
                                {
                                    Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), itemName + "used_lifetime", PlayerPrefs.GetInt("Stage finished uniqueused_lifetime" + itemName));
                                }
                                PlayerPrefs.SetInt("CheckStage finished uniqueused_lifetime" + itemName, 1);
                                PlayerPrefs.Save();
                            }

                            if (!PlayerPrefs.HasKey("CheckStage finished uniqueused_this level" + StageEngine.stage + itemName))
                            {
                                if (PlayerPrefs.HasKey("Stage finished uniqueused_this level" + StageEngine.stage + itemName))
                                {
                                    Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), itemName + "used_this level", PlayerPrefs.GetInt("Stage finished uniqueused_this level" + StageEngine.stage + itemName));
                                }
                                PlayerPrefs.SetInt("CheckStage finished uniqueused_this level" + StageEngine.stage + itemName, 1);
                                PlayerPrefs.Save();
                            }

                            if (!PlayerPrefs.HasKey("CheckStage finished uniqueused_winning game" + StageEngine.stage + itemName))
                            {
                                if (PlayerPrefs.HasKey("Stage finished uniqueused_winning game" + StageEngine.stage + itemName))
                                {
                                    Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), itemName + "used_winning game", PlayerPrefs.GetInt("Stage finished uniqueused_winning game" + StageEngine.stage + itemName));
                                }
                                PlayerPrefs.SetInt("CheckStage finished uniqueused_winning game" + StageEngine.stage + itemName, 1);
                                PlayerPrefs.Save();
                            }


                        }


                    }

                    bool isFirstTime = false;
                    // First completion of this stage, judged by the Stage finished unique: key,
                    // sends game overs, boosters, level, IAP, hearts and friends, and sets
                    // isFirstTime for the mission event.
                    if (!PlayerPrefs.HasKey("Stage finished unique:" + StageEngine.stage))
                    {
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Game over", !PlayerPrefs.HasKey("Stage finished unique" + "Game over" + StageEngine.stage) ? 0 : PlayerPrefs.GetInt("Stage finished unique" + "Game over" + StageEngine.stage));
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Boosters", Singleton<PlayerInfo>.instance.useItemList.Count > 1 ? 1 : 0);
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Level", Singleton<PlayerInfo>.instance.LevelInfo["level"]);
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "IAP", !PlayerPrefs.HasKey("First IAP purchased") ? 0 : 1);
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Out of Hearts", !PlayerPrefs.HasKey("Out of Hearts") ? 0 : 1);
                        // Stage numbers are 1-based here: stage 1 reads stageList[0].
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Facebook friends", StageEngine.stageList[(int)StageEngine.stage - 1].friends.Count);
                        Singleton<TrackController>.instance.sendEvent("Stage " + StageEngine.stage + "finished unique", "TEST", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Game over", !PlayerPrefs.HasKey("Stage finished unique" + "Game over" + StageEngine.stage) ? 0 : PlayerPrefs.GetInt("Stage finished unique" + "Game over" + StageEngine.stage));
                        Singleton<TrackController>.instance.sendEvent("Stage " + StageEngine.stage + "finished unique", "TEST", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Stars", gamePlay.scoreManager.Star == null ? 0 : gamePlay.scoreManager.Star.Value);
                        isFirstTime = true;
                    }

                    // The remove-last-moves count, 0 if absent, is reported once per stage.
                    if (!PlayerPrefs.HasKey("CheckStage finished uniqueRemove last moves used" + StageEngine.stage))
                    {
                        Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()), "Remove last moves used", !PlayerPrefs.HasKey("Stage finished uniqueRemove last moves used" + StageEngine.stage) ? 0 : PlayerPrefs.GetInt("Stage finished uniqueRemove last moves used" + StageEngine.stage));
                        PlayerPrefs.SetInt("CheckStage finished uniqueRemove last moves used" + StageEngine.stage, 1);
                        PlayerPrefs.Save();
                    }


                    if (Config.DELTA_DNA_EVENT)
                    {
                        int remainingMoves = 0;
                        // remainingMoves is -1 when any extra moves or extra time were counted,
                        // otherwise the current move count.
                        if (gamePlay.getExtraMoveCount() > 0 || gamePlay.getExtraTimeCount() > 0)
                        {
                            remainingMoves = -1;
                        }
                        else
                        {
                            remainingMoves = GamePlay.moveCount;
                        }

                        // Star is non-null here because of the check above, so the amount is
                        // always the star count.
                        DeltaDNA.ProductBuilder rewardAmountBuilder = new DeltaDNA.ProductBuilder()
                            .AddItem("STARS", "STARS", gamePlay.scoreManager.Star == null ? 1 : gamePlay.scoreManager.Star.Value);

                        DeltaDNA.EventBuilder rewardBuilder = new DeltaDNA.EventBuilder()
                            .AddParam("rewardProducts", rewardAmountBuilder)
                            .AddParam("rewardName", "STARS");

                        // The gameOver value is the per-stage counter kept on losses, 0 if absent;
                        // booster names fill five slots from usedItemList in order, with empty
                        // strings past its end, e.g. two used items leave slots three to five
                        // empty.
                        DeltaDNA.EventBuilder dnaEventBuilder = new DeltaDNA.EventBuilder()
                            .AddParam("clientVersion", BundleVersionBindings.BundleVersion)
                            .AddParam("userLevel", Singleton<PlayerInfo>.instance.LevelInfo["level"])
                            .AddParam("reward", rewardBuilder)
                            .AddParam("missionName", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
                            .AddParam("missionID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
                            .AddParam("isTutorial", CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int)StageEngine.stage) ? true : false)
                            .AddParam("isFirstTime", isFirstTime)
                            .AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem["gem"])
                            .AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount)
                            .AddParam("levelDesignGroup", !Singleton<TrackController>.instance.parameterValue.ContainsKey(CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()) ? string.Empty : Singleton<TrackController>.instance.parameterValue[CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()])
                            .AddParam("remainingMoves", remainingMoves)
                            .AddParam("gameOver", !PlayerPrefs.HasKey("Stage finished unique" + "Game over" + StageEngine.stage) ? 0 : PlayerPrefs.GetInt("Stage finished unique" + "Game over" + StageEngine.stage))
                            .AddParam("boosterUsed", Singleton<PlayerInfo>.instance.useItemList.Count > 1 ? true : false)
                            .AddParam("boosterOneName", gamePlay.usedItemList.Count > 0 ? gamePlay.usedItemList[0] : string.Empty)
                            .AddParam("boosterTwoName", gamePlay.usedItemList.Count > 1 ? gamePlay.usedItemList[1] : string.Empty)
                            .AddParam("boosterThreeName", gamePlay.usedItemList.Count > 2 ? gamePlay.usedItemList[2] : string.Empty)
                            .AddParam("boosterFourName", gamePlay.usedItemList.Count > 3 ? gamePlay.usedItemList[3] : string.Empty)
                            .AddParam("boosterFiveName", gamePlay.usedItemList.Count > 4 ? gamePlay.usedItemList[4] : string.Empty);

                        Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionCompleted", dnaEventBuilder);
                    }
                }
            }
			
		}
	}


    /// <summary>
    /// Loads the named clip from the SFX bundle into a new GameSound prefab instance, sets clip,
    /// volume, type and SoundDestroy, and sets Play last once the rest is assigned.
    /// </summary>
    public void PlaySound(string SoundName)
    {
        AudioClip myClip = BundleManager.LoadAudioClip(SoundName, "SFX");
        GameObject soundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
        GameSound gameSound = soundObject.GetComponent<GameSound>();
        gameSound.SoundClip = myClip;
        gameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
        gameSound.SoundDestroy = true;
        gameSound.SoundType = CommonConfig.FX_MODE;
        gameSound.Play = true;
    }

    void OnDestroy()
    {
        // Destroys the bar only if StartPopupBar created one.
        if (barObject != null)
        {
            GameObject.Destroy(barObject);
        }
    }
}
