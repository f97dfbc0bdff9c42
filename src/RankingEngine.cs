/*
 * Fetches leaderboards from the score routes and hands the rows to callbacks. The four public
 * ranking methods differ only in the type string they send ("friend", "country", "world", "me").
 * setRankingData parses their replies, reports each row through eachItemCallback and then the full
 * list through allItemsCallback. The two friend stage requests share setFriendStageRankingData and
 * allStageItemsCallback. Callbacks are held in fields, so a new request replaces those of a
 * request still waiting for its reply, and results such as myRanking, noResult and nextSend are
 * kept in static fields.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingEngine : MonoBehaviour
{
	public delegate void EachItemCallback(int id, string username, string image, int score, int? rank);

	public delegate void AllItemsCallback(List<Ranking> rankingList);

	public delegate void AllStageItemsCallback(List<StageRanking> stageRankingList);

	private RankingContainer _ranking;

	protected bool allowWorld;

	protected bool allowCountry;

	/// <summary>
	/// True from the start of retrieveRanking until setRankingData finishes, whichever branch it
	/// takes.
	/// </summary>
	public bool loading;

	/// <summary>
	/// Set when a ranking reply is null or has no result array; only Awake sets it back to false.
	/// </summary>
	public static bool noResult;

	public static int rankingType;

	public static int mode;

	public static bool accessibilityBox;

	public static int nextSend;

	/// <summary>
	/// Rank of the local player in the last ranking list, or null when the player's row is not in
	/// it.
	/// </summary>
	public static int? myRanking;

	private GameObject friendRankingPopup;

	private RankingEngine.EachItemCallback eachItemCallback;

	private RankingEngine.AllItemsCallback allItemsCallback;

	private RankingEngine.AllStageItemsCallback allStageItemsCallback;

	/// <summary>
	/// Resets the static state and fills ITEM_RANK_DICTIONARY: 2 maps to country_rank, 3 to
	/// world_rank, and 1 and 4 to empty strings. The friend ranking popup is looked up by tag and
	/// may be null.
	/// </summary>
	private void Awake()
	{
		RankingEngine.noResult = false;
		RankingEngine.mode = CommonConfig.ENDLESS_MODE;
		RankingEngine.rankingType = 1;
		CommonConfig.ITEM_RANK_DICTIONARY[1] = string.Empty;
		CommonConfig.ITEM_RANK_DICTIONARY[2] = "country_rank";
		CommonConfig.ITEM_RANK_DICTIONARY[3] = "world_rank";
		CommonConfig.ITEM_RANK_DICTIONARY[4] = string.Empty;
		this.friendRankingPopup = GameObject.FindGameObjectWithTag("PopupFriendRank");
	}

	public void retrieveFriendRanking(int mode, int stage, bool weekly, RankingEngine.EachItemCallback eachItemCallback, RankingEngine.AllItemsCallback allItemsCallback)
	{
		this.retrieveRanking(mode, "friend", stage, weekly, eachItemCallback, allItemsCallback);
	}

	public void retrieveCountryRanking(int mode, int stage, bool weekly, RankingEngine.EachItemCallback eachItemCallback, RankingEngine.AllItemsCallback allItemsCallback)
	{
		this.retrieveRanking(mode, "country", stage, weekly, eachItemCallback, allItemsCallback);
	}

	public void retrieveWorldRanking(int mode, int stage, bool weekly, RankingEngine.EachItemCallback eachItemCallback, RankingEngine.AllItemsCallback allItemsCallback)
	{
		this.retrieveRanking(mode, "world", stage, weekly, eachItemCallback, allItemsCallback);
	}

	public void retrieveMyRanking(int mode, int stage, bool weekly, RankingEngine.EachItemCallback eachItemCallback, RankingEngine.AllItemsCallback allItemsCallback)
	{
		this.retrieveRanking(mode, "me", stage, weekly, eachItemCallback, allItemsCallback);
	}

	/// <summary>
	/// weekly is sent as "1" only when true; when false the field is left out.
	/// </summary>
	private void retrieveRanking(int mode, string type, int stage, bool weekly, RankingEngine.EachItemCallback eachItemCallback, RankingEngine.AllItemsCallback allItemsCallback)
	{
		this.loading = true;
		LogManager.Log("Retrieve Ranking : " + type);
		WWWForm form = new WWWForm();
		form.AddField("mode", mode);
		form.AddField("type", type);
		form.AddField("stage", stage);
		if (weekly)
		{
			form.AddField("weekly", "1");
		}
		this.eachItemCallback = eachItemCallback;
		this.allItemsCallback = allItemsCallback;
		string url = CommonConfig.API_URL + "route=game/score/getRanking";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.setRankingData), false));
	}

	public void retrieveFriendStageRanking(RankingEngine.AllStageItemsCallback allStageItemsCallback, int? stage)
	{
		LogManager.Log("Retrieve Friend Stage Ranking");
		WWWForm form = new WWWForm();
		form.AddField("item_name", MessageEngine.itemToSend);
		if (stage.HasValue)
		{
			// The server receives one less than the given stage, so stage 5 is sent as "4". A null
			// stage sends no stage field.
			stage = stage - 1;
			form.AddField("stage", stage.ToString());
		}
		this.allStageItemsCallback = allStageItemsCallback;
		string url = CommonConfig.API_URL + "route=game/score/getFriendStageRanking";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.setFriendStageRankingData), false));
	}

	public void retrieveFriendUnlockStage(RankingEngine.AllStageItemsCallback allStageItemsCallback)
	{
		LogManager.Log("Retrieve Friend Unlock Stage");
		WWWForm form = new WWWForm();
		form.AddField("item_name", MessageEngine.itemToSend);
		this.allStageItemsCallback = allStageItemsCallback;
		string url = CommonConfig.API_URL + "route=game/score/getFriendUnlockStage";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.setFriendStageRankingData), false));
	}

	/// <summary>
	/// time_left is passed to Clock.setTimer before the result array is checked.
	/// </summary>
	private void setRankingData(JSONNode data)
	{
		if (data == null)
		{
			RankingEngine.noResult = true;
		}
		else
		{
			Clock.setTimer = data["time_left"].AsDouble;
			JSONArray results = data["result"].AsArray;
			if (results == null)
			{
				RankingEngine.noResult = true;
			}
			else
			{
				// Cleared first, so a list without the player's own row leaves it null.
				RankingEngine.myRanking = null;
				List<Ranking> list = new List<Ranking>();
				foreach (JSONNode current in results)
				{
					int customerId = current["customer_id"].AsInt;
					string name = current["name"].Value;
					// Names that are empty after trimming are replaced, so customer 42 shows as
					// "Guest No. 42".
					if (string.IsNullOrEmpty(name.Trim()))
					{
						name = "Guest No. " + customerId;
					}
					string image = current["image"].Value;
					int bestScore = current["best_score"].AsInt;
					int? rank = current["rank"].AsInt;
					// The local player is found by comparing against the customer id stored under
					// ScoreManager.ID in PlayerPrefs.
					if (PlayerPrefs.GetInt(ScoreManager.ID) == customerId)
					{
						RankingEngine.myRanking = current["rank"].AsInt;
					}
					if (this.eachItemCallback != null)
					{
						this.eachItemCallback(customerId, name, image, bestScore, rank);
					}
					list.Add(new Ranking(customerId, name, image, bestScore, rank.Value));
				}
				if (this.allItemsCallback != null)
				{
					this.allItemsCallback(list);
				}
				// The popup's FriendRankingPanel is shown only after both callbacks have run.
				if (this.friendRankingPopup != null)
				{
					GameObject panelObject = this.friendRankingPopup.GetComponentInChildren<FriendRankingPanel>().gameObject;
					panelObject.GetComponent<dfPanel>().IsVisible = true;
				}
			}
		}
		this.loading = false;
	}

	/// <summary>
	/// nextSend is updated only when a reply arrives. The callback runs in every case, with an
	/// empty list when the data or its result array is missing.
	/// </summary>
	private void setFriendStageRankingData(JSONNode data)
	{
		List<StageRanking> list = new List<StageRanking>();
		if (data != null)
		{
			RankingEngine.nextSend = data["next_send"].AsInt;
			JSONArray results = data["result"].AsArray;
			if (results != null)
			{
				foreach (JSONNode current in results)
				{
					string fbId = current["fb_id"].Value;
					string name = current["name"].Value;
					int stageId = current["stage_id"].AsInt;
					int star = current["star"].AsInt;
					string image = current["image"].Value;
					int secLeft = current["sec_left"].AsInt;
					int level = current["level"].AsInt;
					list.Add(new StageRanking(fbId, name, stageId, star, image, secLeft, level));
				}
			}
		}
		if (this.allStageItemsCallback != null)
		{
			this.allStageItemsCallback(list);
		}
	}
}
