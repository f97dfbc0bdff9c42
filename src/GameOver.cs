/*
 * Fills the game over screen after a round. Start hides the rank, level bonus and high score
 * panels and, in endless or survival mode, counts finished games in PlayerPrefs and sends an
 * analytics event. run shows the score, marks a high score and rank gain, shows the level bonus,
 * plays sounds and sets the game state to END_GAME. For logged-in players it also schedules the
 * score bonus and level-up popup, and it may schedule a review prompt. Every popup it opens is
 * kept in popups so OnDestroy can remove it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class GameOver : MonoBehaviour
{
    private GamePlay gamePlay;
    private HighScorePanel[] highScorePanelList;
    private CurrentScorePanel currentScorePanel;
    private RankUpPanel rankUpPanel;
    private LevelBonusPanel levelBonusPanel;

    private DateTime currentTime;
    private DateTime timeDay;

    /// <summary>
    /// Wait before the level-up popup, starting at 0 and raised only when a bonus is shown. The
    /// review popup adds it to its own delay.
    /// </summary>
    private float delayLv;
    /// <summary>
    /// Extra seconds before the review popup; run raises it from 0 to 1.
    /// </summary>
    private float delayReview;
    /// <summary>
    /// Popups opened by this screen, destroyed together in OnDestroy.
    /// </summary>
    private List<GameObject> popups = new List<GameObject>();

	public GameOver () {}

	public void Awake () {
		highScorePanelList = GetComponentsInChildren<HighScorePanel>();
		currentScorePanel = GetComponentInChildren<CurrentScorePanel>();
		rankUpPanel = GetComponentInChildren<RankUpPanel>();
        levelBonusPanel = GetComponentInChildren<LevelBonusPanel>();
        // Requires a scene object named "GamePlay" that carries a GamePlay component.
        gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
    }
    public void Start()
    {
       
		rankUpPanel.setVisible(false);
        levelBonusPanel.setVisible(false);
        foreach (HighScorePanel highScorePanel in highScorePanelList) {
			highScorePanel.setVisible(false,true);
		}
        if (GamePlay.mode == CommonConfig.ENDLESS_MODE)
        {
            // The count starts at 1 when the key is missing and increments otherwise. For example,
            // a stored 4 becomes 5 and is sent as "5" along with the score.
            PlayerPrefs.SetInt("Endless finishedcount", !PlayerPrefs.HasKey("Endless finishedcount") ? 1 : PlayerPrefs.GetInt("Endless finishedcount") + 1);
            PlayerPrefs.Save();
            Singleton<TrackController>.instance.sendEvent("Endless finished", "Number of times", PlayerPrefs.GetInt("Endless finishedcount").ToString(), "Score", gamePlay.scoreManager.Score);
        }
        else if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
        {
            PlayerPrefs.SetInt("Survival finishedcount", !PlayerPrefs.HasKey("Survival finishedcount") ? 1 : PlayerPrefs.GetInt("Survival finishedcount") + 1);
            PlayerPrefs.Save();
            Singleton<TrackController>.instance.sendEvent("Survival finished", "Number of times", PlayerPrefs.GetInt("Survival finishedcount").ToString(), "Score", gamePlay.scoreManager.Score);
        }
		
    }
	
    public void run()
    {
        LvBarEvents.updateLevel = true;
        currentScorePanel.Score = gamePlay.scoreManager.Score;

        // Parses a stored string, so a non-numeric value throws a FormatException.
        TrackController.checkAds = int.Parse(TrackController.ENDLESS_SURVIVAL_END);

        foreach (HighScorePanel highScorePanel in highScorePanelList)
        {
			highScorePanel.Score = gamePlay.scoreManager.BestScore;
		}
		// On a tied or new best score, the current score, the level bonus and every high score
		// panel are highlighted.
		if (gamePlay.scoreManager.isTieBestScore()) {
			currentScorePanel.IsHighScore = true;
            levelBonusPanel.IsHighScore = true;
            foreach (HighScorePanel highScorePanel in highScorePanelList)
            {
				highScorePanel.setVisible(true,false);
			}
			
			// check rankup
			if(FB.IsLoggedIn) {
				// A missing previous rank counts as 100. Rank-up shows only for a new rank under
				// 100 that beats it. For example, previous null and new 12 shows 100 to 12, while
				// a new rank of 100 never shows.
				int previousRank = gamePlay.scoreManager.PreviousRank ?? 100;
				
				if (gamePlay.scoreManager.NewRank != null && gamePlay.scoreManager.NewRank < previousRank && gamePlay.scoreManager.NewRank < 100)
        		{
					
					rankUpPanel.PreviousRank = previousRank;
					rankUpPanel.NewBestRank = (int)gamePlay.scoreManager.NewRank;
					rankUpPanel.setVisible(true);
				}
				else {
					rankUpPanel.setVisible(false);
				}
			}

		} else {
			currentScorePanel.IsHighScore = false;
            levelBonusPanel.IsHighScore = false;
            foreach (HighScorePanel highScorePanel in highScorePanelList)
            {
				highScorePanel.setVisible(false,false);
			}
			rankUpPanel.setVisible(false);
		}
        // The level bonus panel appears only when PlayerInfo's LevelInfo has a "bonus" entry.
        if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("bonus"))
        {
            levelBonusPanel.setValue(Singleton<PlayerInfo>.instance.LevelInfo["bonus"]);
            levelBonusPanel.setVisible(true);
        }
        else
        {
            levelBonusPanel.setVisible(false);
        }
        if (FB.IsLoggedIn)
        {
            // A lifted comparison of null with 0 is not equal, so a null NewRank also opens the
            // friend ranking popup when ANIMATION_LEVEL is 3 or more.
            if (gamePlay.scoreManager.NewRank != 0 && CommonConfig.ANIMATION_LEVEL >= 3)
            {
                popups.Add(Instantiate(BundleManager.LoadPrefab("Popup_FriendRanking_Prefab", "CommonPopup")) as GameObject);
            }
        }

        // A NORMAL out-of-move action plays the game over sound, and any other value plays the
        // high score sound. Both are one-shot effects with SoundDestroy set true.
        if (gamePlay.outOfMoveAction.Value == (int) GamePlay.OutOfMoveAction.NORMAL)
        {
            AudioClip gameOverClip = BundleManager.LoadAudioClip("gameover", "SFX");

            GameObject gameOverSoundObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
            GameSound gameOverSound = gameOverSoundObject.GetComponent<GameSound>();
            gameOverSound.SoundClip = gameOverClip;
            gameOverSound.SoundVolume = CommonConfig.SOUND_VOLUME;
            gameOverSound.SoundType = CommonConfig.FX_MODE;
            gameOverSound.SoundDestroy = true;
            gameOverSound.Play = true;
        }
        else
        {
            AudioClip highScoreClip = BundleManager.LoadAudioClip("highscore", "SFX");
            GameObject highScoreSoundObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
            GameSound highScoreSound = highScoreSoundObject.GetComponent<GameSound>();
            highScoreSound.SoundClip = highScoreClip;
            highScoreSound.SoundVolume = CommonConfig.SOUND_VOLUME;
            highScoreSound.SoundType = CommonConfig.FX_MODE;
            highScoreSound.SoundDestroy = true;
            highScoreSound.Play = true;
        }
		AudioClip scoreClip = BundleManager.LoadAudioClip ("score", "SFX");
		GameObject scoreSoundObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
		GameSound scoreSound = scoreSoundObject.GetComponent<GameSound>();
        scoreSound.SoundClip = scoreClip;
        // The score sound plays 0.2 quieter than the other effects and does not set SoundDestroy.
        scoreSound.SoundVolume = CommonConfig.SOUND_VOLUME-0.2f;
        scoreSound.SoundType = CommonConfig.FX_MODE;
        scoreSound.Play = true;
        
        GamePlay.state = (int) GamePlay.State.END_GAME;
        // Update Level 

        if (PlayerInfo.IsLoggedIn)
        {
            // The bonus waits for the score label animation plus half a second.
            float delay = ScoreLabel.animationTime + 0.5f;
            //bonus
            if (gamePlay.scoreManager.Bonus > 0)
            {
                StartCoroutine(Bonus(delay));
            }

            // level up
            LevelReward levelUp = Singleton<PlayerInfo>.instance.LevelUp;
            if (levelUp != null)
            {
                if (gamePlay.scoreManager.Bonus > 0)
                {
                    // Both coroutines start now, so the level-up waits the same delay as the bonus
                    // rather than following it. Example: with animationTime 1, both fire at 1.5 s;
                    // with no bonus, delayLv stays 0 and the popup opens at once.
                    delayLv += delay;
                }
                StartCoroutine(LevelUp(levelUp));
            }
        }
        //  review game
        if (PlayerPrefs.GetInt("REVIEW_DONE") == 0)
        {
            // Kept in a field so ReviewSaveDay can count days from it.
            currentTime = new DateTime(DateTime.Now.Ticks);
            timeDay = new DateTime(long.Parse(PlayerPrefs.GetString("REVIEW_TIME_DAY", "0")));
            if (PlayerPrefs.GetInt("REVIEW_CHECK_FIRST_TIME") != 0)
            {
                if (currentTime.Ticks >= timeDay.Ticks)
                {
                    // The popup then waits delayLv plus 1 second.
                    delayReview++;
                    StartCoroutine(PopupReviewShow());
                }
            }
        }
    }
    /// <summary>
    /// Saves the next review time as currentTime plus the given days, in ticks. currentTime is set
    /// by run only when it checks for a review.
    /// </summary>
    public void ReviewSaveDay(int day)
    {
        timeDay = currentTime.AddDays(day);
        PlayerPrefs.SetString("REVIEW_TIME_DAY", timeDay.Ticks.ToString());
        PlayerPrefs.Save();
    }
    private IEnumerator Bonus(float delay)
    {
        yield return new WaitForSeconds(delay);
        currentScorePanel.Bonus = gamePlay.scoreManager.Bonus;
    }
    private IEnumerator LevelUp(LevelReward levelUp)
    {
        yield return new WaitForSeconds(delayLv);
        // The level-up popup's object is tracked so OnDestroy can remove it.
        popups.Add(gamePlay.actuator.instantiatePopupLevelUp(levelUp));
    }
    private IEnumerator PopupReviewShow()
    {
        yield return new WaitForSeconds(delayLv + delayReview);
        popups.Add(Instantiate(BundleManager.LoadPrefab("Popup_Review_Prefab", "CommonPopup")) as GameObject);
    }
    private void OnDestroy()
    {
        // Pending bonus and popup coroutines must not fire after this screen is gone, and the
        // popups it opened go with it (a continue leaves only the board).
        StopAllCoroutines();
        foreach (GameObject popup in popups)
        {
            // Popups already destroyed compare equal to null under Unity's overloaded operator, so
            // they are skipped.
            if (popup != null)
            {
                Destroy(popup);
            }
        }
    }
}
