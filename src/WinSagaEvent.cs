/*
 * Drives the stage-win result screen. Start caches the three star components, zeroes the score,
 * spawns the stage-clear animation through StageClear and subscribes run to WinEvent. Update
 * counts the measured animation length down each frame. Once a star count exists and the animation
 * has run out, it fires WinEvent a single time, guarded by isInit. run fills in the final score,
 * bonus and stars, and schedules level-up, unlock and review popups whose waits add up from the
 * delay fields so they appear one after another. The result sounds play last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinSagaEvent : MonoBehaviour {
	public dfSlicedSprite star1Sprite;
	public dfSlicedSprite star2Sprite;
	public dfSlicedSprite star3Sprite;
	public dfLabel scoreLabel;
	public dfLabel bestScoreLabel;
	public dfLabel levelLabel;
	public dfSlicedSprite winImage;
	public dfPanel winButtonPanel;
	public dfLabel bonusLabel;
	
	private bool isInit;
	private StageStar[] stageStarList;

	//auto play outro when complete
	public GameObject clearStage;
	public bool checkPopup = false;

	private DateTime currentTime;
	private DateTime timeDay;

	private int lastdelay = 0;
	/// <summary>
	/// Stays null until StageClear reads the animator state, and Update treats null as not ready: a
	/// lifted comparison against a null nullable is always false.
	/// </summary>
	private float? stageClearAnimationLength = null;

	public delegate void PopupEventHandler();
	public event PopupEventHandler WinEvent;

	public void Start () {
		LoadingManager.HideLoading();
        gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
		// The star components are gathered only on a win, and setStar relies on this array.
		if (gamePlay.scoreManager.IsWin.Value){
	        stageStarList = new StageStar[3];
	        stageStarList[0] = star1Sprite.GetComponentInChildren<StageStar>();
	        stageStarList[1] = star2Sprite.GetComponentInChildren<StageStar>();
	        stageStarList[2] = star3Sprite.GetComponentInChildren<StageStar>();
			setScoreText(0);
		}
			
		clearStage.SetActive(true);
		StartCoroutine(StageClear());
		// Once the clear animation and the stars are in, the result counts up.
		WinEvent += run;

        isInit = false;
    }

    public void Update()
    {
        // update stage clear animation
        if (stageClearAnimationLength > 0)
        {
            this.stageClearAnimationLength = this.stageClearAnimationLength - Time.deltaTime;
        }

        if (!isInit)
        {
            // All three conditions must hold: for example, a 1.5-second clip fires WinEvent on the
            // first frame after about 1.5 seconds of accumulated deltaTime.
            if (gamePlay.scoreManager.Star != null && stageClearAnimationLength != null && stageClearAnimationLength <= 0)
            {
                isInit = true;
                setStar(0);
                setLevel(StageEngine.stage.Value);
                setBestScoreText(gamePlay.scoreManager.BestScore);
                WinEvent();
            }
        }
    }

	
	public void setBonusLabel(int bonusScore)
	{
		// When Bonus is zero or negative the label is hidden, but its text is still written below.
		if (gamePlay.scoreManager.Bonus <= 0){
			bonusLabel.Hide();
		}
		bonusLabel.Text = "BONUS +" + bonusScore.ToString("n0");
	}

	public void setLevel(int level)
	{
		levelLabel.Text = "Stage "+level;
        // The plain "Stage" text is overwritten by the localized text once the player's language
        // has been applied.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
        levelLabel.Text = SmartLocalization.LanguageManager.Instance.GetTextValue("Stage_Popup_Mission") + " " + level;
	}

	public void setStar(int numberStar)
	{
		
		// Star i is lit when i < numberStar: with numberStar 2, stars 0 and 1 are lit and star 2
		// is left unlit.
		for (int i=0; i<stageStarList.Length; i++)
		{
			stageStarList[i].setStar(i<numberStar,i);
		}

		// The star count, 3, becomes the base delay in seconds that every later popup waits on.
		delayCurrent = stageStarList.Length;
	}
	
	public void setScoreText(int score)
	{
		ScoreLabel scoreLabel = this.scoreLabel.GetComponent<ScoreLabel>();
		scoreLabel.Score = score;
	}
	
	public void setBestScoreText(int bestScore)
	{
		bestScoreLabel.Text = bestScore.ToString("N0");
	}

	IEnumerator StageClear()
	{
		yield return new WaitForEndOfFrame();
		GameObject stageClearObject = Instantiate(BundleManager.LoadPrefab("StageClear_Prefab", "CommonBase/SagaStar")) as GameObject;
		stageClearObject.transform.parent = this.clearStage.transform;
		stageClearObject.transform.localPosition = Vector3.zero;
		Animator stageClearAnimator = stageClearObject.GetComponent<Animator>();
		// Waits a further frame after instantiating so the Animator has entered its state before
		// the length in seconds is read.
		yield return new WaitForEndOfFrame();
		stageClearAnimationLength = stageClearAnimator.GetCurrentAnimatorStateInfo(0).length;
	}

	IEnumerator LevelUp(LevelReward levelUp) {		
		// The sum is read when the coroutine starts: delayCurrent 3 plus delayLv 1 gives a
		// four-second wait.
		yield return new WaitForSeconds(delayCurrent + delayLv);
		gamePlay.actuator.instantiatePopupLevelUp(levelUp);
	}


	/// <summary>
	/// Each popup waits for the sum of its own delay and those of the popups before it, and each
	/// delay goes up by 1 when its popup is scheduled. For example, level-up waits 4 seconds, the
	/// unlock popup 5 and the review popup 6.
	/// </summary>
	float delayCurrent = 0;
	float delayLv = 0;
	float delayAnimel = 0;
	float delayReview = 0;
	float delayFuseBoxx = 0;

	IEnumerator doPopupUnlockAnimal() {
		yield return new WaitForSeconds(delayCurrent + delayLv + delayAnimel);
		Instantiate(BundleManager.LoadPrefab("Popup_UnlockAnimal_Prefab","CommonPopup"),transform.position,transform.rotation);
	}

	IEnumerator PopupReview() {
		yield return new WaitForSeconds(delayCurrent + delayLv + delayAnimel + delayReview);
		Instantiate(BundleManager.LoadPrefab("Popup_Review_Prefab", "CommonPopup"));
	}

	IEnumerator PopupFriendRanking() {
		yield return new WaitForEndOfFrame();
		// The friend ranking popup appears only for a Facebook-logged-in player with
		// ANIMATION_LEVEL of 3 or higher.
		if (FB.IsLoggedIn && CommonConfig.ANIMATION_LEVEL >= 3) {
			Instantiate(BundleManager.LoadPrefab("Popup_FriendRanking_Prefab", "CommonPopup"));
		}
	}

	GamePlay gamePlay;

	IEnumerator PlaySound(){
        yield return new WaitForEndOfFrame();
		AudioClip clip;
		if (gamePlay.scoreManager.IsWin.Value) {
			clip = BundleManager.LoadAudioClip("highscore", "SFX");
		}
		else {
			clip = BundleManager.LoadAudioClip("gameover", "SFX");
		}
		
		GameObject soundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
		GameSound sound = soundObject.GetComponent<GameSound>();
		sound.SoundClip = clip;
		sound.SoundVolume = CommonConfig.SOUND_VOLUME;
		sound.SoundType = CommonConfig.FX_MODE;
		// The result sound is marked to destroy itself. The score sound is not, and it plays 0.2
		// quieter.
		sound.SoundDestroy = true;
		sound.Play = true;
		
		AudioClip scoreclip = BundleManager.LoadAudioClip("score", "SFX");
		
		GameObject scoreSoundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
		GameSound scoreSound = scoreSoundObject.GetComponent<GameSound>();
		scoreSound.SoundClip = scoreclip;
		scoreSound.SoundType = CommonConfig.FX_MODE;
		scoreSound.SoundVolume = CommonConfig.SOUND_VOLUME-0.2f;
		scoreSound.Play = true;
	}

	public void run () {
		setScoreText(gamePlay.scoreManager.Score+gamePlay.scoreManager.Bonus);
		setBonusLabel(gamePlay.scoreManager.Bonus);
        TrackController.checkAds = int.Parse(TrackController.SAGA_FINISH);

		if (gamePlay.scoreManager.Star != null)
		{
			setStar(gamePlay.scoreManager.Star.Value);
            // The PlayerPrefs key for each stage makes sure the unique-finish event is sent once
            // per stage on this device.
            if (!PlayerPrefs.HasKey("Stage finished unique:" + StageEngine.stage.ToString())) {
                Singleton<TrackController>.instance.sendEvent("Stage finished unique", "Stage ID",
                    Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()),
                    "Stars", gamePlay.scoreManager.Star == null ? 0 : gamePlay.scoreManager.Star.Value);
                PlayerPrefs.SetInt("Stage finished unique:" + StageEngine.stage.ToString(), 1);
                PlayerPrefs.Save();
            }

			StartCoroutine (PopupFriendRanking());

			if (StageEngine.stage == CommonConfig.TUTORIAL_FRUIT_LIST_MAP) {
				if (PlayerPrefs.GetInt ("GET_CLAIM_GEM") == 0) {
					PlayerPrefs.SetInt ("TUTORIAL_CLAIM_GEM", 1);
					PlayerPrefs.Save ();
				} 
			}
		}
    
		LvBarEvents.updateLevel = true;
		LevelReward levelup = Singleton<PlayerInfo>.instance.LevelUp;
		if (levelup != null) {
			delayLv = delayLv + 1;
			StartCoroutine(LevelUp(levelup));			
		}


		foreach(string key in Singleton<PlayerInfo>.instance.rewardDictionary.Keys) {
			if (key.Equals("achievement")) {
				// checkPopup stops the unlock popup from being scheduled more than once on this
				// instance.
				if (!this.checkPopup) {
					this.checkPopup = true;
					delayAnimel = delayAnimel + 1;	
					StartCoroutine(doPopupUnlockAnimal());
				}
				
			}
			LogManager.Log("dic key : " + key + ",  values : " + Singleton<PlayerInfo>.instance.rewardDictionary[key]);
		}
		
		currentTime = new DateTime(System.DateTime.Now.Ticks);
		// REVIEW_TIME_DAY holds ticks as a string. When the key is missing, the default gives tick
		// 0, so the time check further down passes.
		timeDay = new DateTime(long.Parse(PlayerPrefs.GetString("REVIEW_TIME_DAY", "0")));
		if (PlayerPrefs.GetInt("REVIEW_DONE") == 0) {			
			// REVIEW_CHECK_FIRST_TIME stores the last review stage shown. While it is below the
			// final entry of REVEIW_SHOW_STAGE, k is set just past the stored entry. For example,
			// with entries 5, 10, 20 and 5 stored, k is 1, so only stages 10 or 20 can show the
			// popup and be recorded.
			if (PlayerPrefs.GetInt ("REVIEW_CHECK_FIRST_TIME") < CommonConfig.REVEIW_SHOW_STAGE[CommonConfig.REVEIW_SHOW_STAGE.Length-1]) {
				int k = 0;
				for (int i = 0; i < CommonConfig.REVEIW_SHOW_STAGE.Length; i++)
	        	{
					if (PlayerPrefs.GetInt ("REVIEW_CHECK_FIRST_TIME") == CommonConfig.REVEIW_SHOW_STAGE[i]) {
						k = i + 1;
					}
				}

				for (int j = k; j < CommonConfig.REVEIW_SHOW_STAGE.Length; j++)
	        	{
					if (StageEngine.stage == CommonConfig.REVEIW_SHOW_STAGE[j])
	        		{
						delayReview = delayReview + 1;
						StartCoroutine(PopupReview());
						
						PlayerPrefs.SetInt("REVIEW_CHECK_FIRST_TIME",CommonConfig.REVEIW_SHOW_STAGE[j]);
						PlayerPrefs.Save();
						break;
	        		}
	        	}
			}
			else {
				// After the final listed stage has been recorded, the review popup shows whenever
				// the current time has reached the saved day.
				if (PlayerPrefs.GetInt ("REVIEW_CHECK_FIRST_TIME") != 0) {
					if (currentTime.Ticks >= timeDay.Ticks) {
						delayReview = delayReview + 1;
						StartCoroutine(PopupReview());
					}
				}
			}
		}

        StartCoroutine (PlaySound());
	}

	/// <summary>
	/// Schedules the next review a given number of days after the time captured in run, and stores
	/// it in the ticks format read there.
	/// </summary>
	public void ReviewSaveDay(int day) {
        timeDay = currentTime.AddDays(day);
        PlayerPrefs.SetString("REVIEW_TIME_DAY",timeDay.Ticks.ToString());
        PlayerPrefs.Save();
	}
}
