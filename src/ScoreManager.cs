/*
 * Keeps the current game's score, bonus, best score, ranks, star and experience, and syncs them
 * with the game server. Awake registers the instance with the GamePlay object, and init resets the
 * per-game values. updateScore tracks score changes and the locally saved best. addScore,
 * retrieveBestScore and retrieveNextNearestFriendScore post forms whose JSON replies are parsed by
 * setNewBestRank, setBestScore and setNextNearestFriendScore. addScore and
 * retrieveNextNearestFriendScore share one callback field, so a later request replaces the
 * callback of an earlier one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour {
	public delegate void Callback();

	public static string BEST_SCORE = "BEST_SCORE_";
	
	private Callback callback;

	public static string ID="ID";
	
	private int mode;

	private int score;
	private int bonus;
	private int bestScore;
	private int highestTile;
	private int exp;
	private int? previousRank;
	private int? newRank;
	private int? star;
	private bool? isWin;

	private GamePlay gamePlay;

	private Ranking nextNearestFriendRanking;

	public int? beatenFriendFacebookID;

	void Awake() {

		this.gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
		gamePlay.setScoreManager(this);
		this.bestScore = 0;
		this.previousRank = null;
		// This placeholder has a score of 0 so the friend comparisons have a value before any
		// reply arrives.
		this.nextNearestFriendRanking = new Ranking(0, string.Empty, string.Empty, 0, 0);
	}


	public void init()
	{
		this.HighestTile = Config.TILE_START;
		this.isWin = null;
		this.star = null;
		this.score = 0;
		this.bonus = 0;
		this.exp = 0;
	}

	public void addScore(int mode, int score, float time, int move, int tile, int? stage, bool? isWin, bool weekly, int exp = 0, Callback callback = null)
	{
		// Facebook receives the mode's GamePlay.Mode name and the score.
		if(FB.IsLoggedIn)
		{
			FBConnect.Score(Enum.GetName(typeof(GamePlay.Mode),mode), score);
		}

		this.callback = callback;
		
		WWWForm form = new WWWForm();

		form.AddField("mode", mode);
		form.AddField("score", score);
		form.AddField("time", time.ToString());
		form.AddField("move", move);
		form.AddField("tile", tile);
		form.AddField("exp", exp);

		// The exp argument is what gets sent; the accumulated counter is cleared for the next
		// game.
		this.exp = 0;
		
		if(stage != null) form.AddField("stage", (int) stage);
		
		// A win or a loss is sent as result 1 or 0, together with skip_friend.
		if(isWin != null) {
			form.AddField("result", (bool) isWin ? 1 : 0);
			form.AddField ("skip_friend", 1);
		}
		
		if (weekly) form.AddField("weekly", "1");
		
		string url = CommonConfig.API_URL + "route=game/player/result";
		
		StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.setNewBestRank)));
	}

	public void retrieveBestScore(int mode, int? stage, bool weekly)
	{
		// Offline, the best score is read from PlayerPrefs under BEST_SCORE_ plus the mode, for
		// example "BEST_SCORE_2", and written back unchanged.
		if(!PlayerInfo.IsLoggedIn)
		{
			this.bestScore = PlayerPrefs.GetInt(BEST_SCORE+mode);
			updateBestScore(mode);
			return;
		}
		WWWForm form = new WWWForm();
		
		form.AddField("mode", mode);
		
		if(stage != null) form.AddField("stage", (int) stage);

		if(weekly) form.AddField("weekly", "1");
		
		string url = CommonConfig.API_URL + "route=game/score/getBestScore";
		
		StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.setBestScore)));
	}

	public void retrieveNextNearestFriendScore(int mode, int score, int? stage, bool weekly, Callback callback = null)
	{
		this.callback = callback;
		
		WWWForm form = new WWWForm();
		
		form.AddField("mode", mode);
		
		if(stage != null) form.AddField("stage", (int) stage);
		
		if(weekly) form.AddField("weekly", "1");

		form.AddField("score", score);
		
		string url = CommonConfig.API_URL + "route=game/score/getNextNearestFriendScore";
		
		StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.setNextNearestFriendScore)));
	}

	private void setNewBestRank(SimpleJSON.JSONNode data)
	{
		try
		{
			// Null data skips parsing, but the callback at the end still runs.
			if (data!=null){
				gamePlay.isSendScore = false;

				SimpleJSON.JSONClass jsonResult = data ["results"].AsObject;
				if (jsonResult!=null){
					Dictionary<string,List<Reward>> rewardDictionary = new Dictionary<string, List<Reward>>();
					
					SimpleJSON.JSONClass jsonRewards = jsonResult["rewards"].AsObject;
					if (jsonRewards!=null){
						
						if (jsonRewards["level"]!=null){
							SimpleJSON.JSONClass jsonLevel = jsonRewards["level"].AsObject;
							
							LevelReward levelReward = new LevelReward();
							
							levelReward.level_id = jsonLevel["level_id"].AsInt;
							levelReward.title = jsonLevel["title"].Value;
							levelReward.value = jsonLevel["value"].AsInt;
							levelReward.bonus = jsonLevel["bonus"].AsFloat;
							levelReward.object_name = jsonLevel["object_name"].Value;
							levelReward.object_value = jsonLevel["object_value"].Value;
							
							SimpleJSON.JSONClass jsonLevelAttachment = jsonLevel["attachment"].AsObject;
							if (jsonLevelAttachment!=null && jsonLevelAttachment["item"]!=null)
							{
								levelReward.attachment = ItemEngine.getItemRewardList (jsonLevelAttachment["item"].AsArray);
							}
							Singleton<PlayerInfo>.instance.LevelUp = levelReward;
						}
						
						if (jsonRewards["stage"]!=null){
							SimpleJSON.JSONClass jsonStage = jsonRewards["stage"].AsObject;
							
							//get star
							star = jsonStage["object_value"].AsInt;
							
							SimpleJSON.JSONClass jsonAttachment = jsonStage["attachment"].AsObject;
							if (jsonAttachment!=null && jsonAttachment["achievement"]!=null)
							{
								SimpleJSON.JSONArray array = jsonAttachment["achievement"].AsArray;
								rewardDictionary.Add("achievement", AchievementEngine.getAchievementRewardList (array));
							}
						}
						// Reward lists are grouped by kind ("achievement", "item") and replace
						// PlayerInfo's dictionary whenever a rewards object is present.
						if (jsonRewards["item"]!=null){
							SimpleJSON.JSONArray array = jsonRewards["item"].AsArray;
							rewardDictionary.Add("item", ItemEngine.getItemRewardList (array));
						}
						Singleton<PlayerInfo>.instance.rewardDictionary = rewardDictionary;
					}
					bestScore = jsonResult["best_score"].AsInt;
					// bonus is the server's current score minus the local score, truncated: 1250.0
					// against 1000 gives 250.
					bonus = (int)(jsonResult["current_score"].AsFloat - score);
					
					newRank = jsonResult["rank"].AsInt;
					Singleton<PlayerInfo>.instance.ToLevelInfo = PlayerEngine.getLevelInfo (jsonResult["level"].AsObject);
					Singleton<PlayerInfo>.instance.LevelInfo = PlayerEngine.getLevelInfo (jsonResult["previous_level"].AsObject);
					if (jsonResult["statistic"].AsObject!=null)
					{
						SimpleJSON.JSONClass statistic = jsonResult["statistic"].AsObject;
						Singleton<PlayerInfo>.instance.totalLose = statistic["total_lose"].AsInt;
					}
				}
			}
		}
		catch (Exception e)
		{
			LogManager.Log (e);
		}
		
		// Runs after success, after null data, and after a logged error alike.
		if (this.callback != null) this.callback();
	}

	private void setBestScore(SimpleJSON.JSONNode data)
	{
		try
		{
			this.beatenFriendFacebookID = null;
			
			if(data != null)
			{
				SimpleJSON.JSONClass jsonResult = data["result"].AsObject;
				if(jsonResult != null)
				{
						
					UnityEngine.PlayerPrefs.SetInt(ID,jsonResult["customer_id"].AsInt);
					this.bestScore = jsonResult["best_score"].AsInt;
					this.previousRank = jsonResult["rank"].AsInt;
					
					// The server reports no rank as 0, which is stored as null.
					if (this.previousRank == 0)
					{
						this.previousRank = null;
					}
					
					// The mode comes from the reply, so the best score is saved under the server's
					// mode key.
					this.mode = jsonResult["mode"].AsInt;
					
					updateBestScore(this.mode);
				}
			}
		}
		catch (Exception e)
		{
			LogManager.Log(e);
		}
	}

	private void setNextNearestFriendScore(SimpleJSON.JSONNode data)
	{
		try
		{			
			if(data != null)
			{
				SimpleJSON.JSONClass jsonResult = data["result"].AsObject;
				if(jsonResult != null)
				{
					this.nextNearestFriendRanking = new Ranking(jsonResult["customer_id"].AsInt, 
					                                            jsonResult["name"].Value, 
					                                            jsonResult["image"].Value, 
					                                            jsonResult["best_score"].AsInt, 
					                                            jsonResult["rank"].AsInt);
				}
			}
		}
		catch (Exception e)
		{
			LogManager.Log(e);
		}

		// Called whether or not the reply parsed, leaving the placeholder ranking in place on
		// failure.
		if (callback != null) callback();
	}
	
	public int HighestTile
	{
		get { return this.highestTile; }
		set { this.highestTile = value; }
	}

	public int Score
	{
		get { return this.score; }
	}

	public int Bonus
	{
		get { return this.bonus; }
	}
	
	public int BestScore
	{
		get { return this.bestScore; }
	}
	
	public int? PreviousRank
	{
		get { return this.previousRank; }
	}
	
	public int? NewRank
	{
		get { return this.newRank; }
	}

	public bool? IsWin
	{
		get { return this.isWin; }
		set { this.isWin = value; }
	}

	public int? Star
	{
		get { return this.star; }
	}

	public int Exp
	{
		// The result is accumulated exp times the coefficient for the current GamePlay mode,
		// truncated to an int.
		get { return (int)(this.exp * CommonConfig.EXP_COEFF[GamePlay.mode]); }
	}

	public void resetNewRank()
	{
		this.newRank = null;
	}

	public Ranking NextNearestFriendRanking
	{
		get { return this.nextNearestFriendRanking; }
	}

	public static float nearScoreCoeff = 30f;

	public void updateScore(int mode, int score)
	{
		// Only increases add exp: going from 100 to 160 adds 60, and a drop adds nothing.
		if (score > this.score) this.exp += score - this.score;

		this.score = score;

		// Reported once per instance, because isOverScore stays true afterwards.
		if (this.score >= 100000 && !isOverScore && GameCenterEngine.isPlayerAuthed) {
			Singletone<GooglePlayManager>.instance.reportAchievementById (CommonConfig.ACHIEVEMENT_SCORE_100000_ANDROID);
			isOverScore = true;
		}
		// Each new best is saved to PlayerPrefs at once.
		if(this.score > this.bestScore)
		{
			this.bestScore = this.score;

			updateBestScore(mode);
		}
	}

	private void updateBestScore(int mode)
	{
		PlayerPrefs.SetInt(BEST_SCORE + mode, this.bestScore);
	}

	public bool isTieBestScore()
	{
		// These comparisons use the score plus the server bonus.
		return (score + bonus) == bestScore;
	}

	public bool isNearlyReachBestScore()
	{
		return isNearlyReachScore(score + bonus, bestScore);
	}

	public bool isTieFriendScore()
	{
		return (score + bonus) == nextNearestFriendRanking.score;
	}
	
	public bool isNearlyReachFriendScore()
	{
		return isNearlyReachScore(score + bonus, nextNearestFriendRanking.score);
	}

	private bool isNearlyReachScore(int currentScore, int compareScore)
	{
		// A score that already reaches or passes the target never counts as nearly reaching it.
		if (currentScore >= compareScore) return false;
		
		// With the coefficient at 30, a target of 10000 gives a threshold of 100 × 30 = 3000, so
		// 3500 counts as near but 2500 doesn't.
		float threshold = Mathf.Pow(compareScore, 0.5f) * nearScoreCoeff;
		
		LogManager.Log("Threshold : " + threshold);
		
		return (currentScore > threshold);
	}

	bool isOverScore;
}
