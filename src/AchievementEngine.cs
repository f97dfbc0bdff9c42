/*
 * Fetches the achievement list from the game server and turns its JSON rows into objects.
 * retrieveAchievement posts a form and keeps the caller's callback in a field. The reply arrives
 * in RetrieveAchievementCallbackMethod, which parses the "results" array and passes the list to
 * that stored callback. Two static parsers turn a JSON array into Achievement or AchievementReward
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class AchievementEngine : Singleton<AchievementEngine>{

	public delegate void CallbackComplete(List<Achievement> achievementList );
	public CallbackComplete achievementCallback;
	public List<Achievement> achievementList;

	public AchievementEngine(){}

	public void retrieveAchievement(string typeName="", CallbackComplete callBackComplete = null){
		WWWForm form = new WWWForm(); 
		string url = CommonConfig.API_URL + "route=game/achievement";
		
		form.AddField("type_name",typeName);
		// Kept for the reply handler; starting another request before a reply arrives replaces it.
		achievementCallback = callBackComplete;
		// Reset so the list stays null until a reply with a results array has been parsed.
		achievementList = null;
		base.StartCoroutine(ServerEngine.PostData(url,form,new ServerEngine.Callback(RetrieveAchievementCallbackMethod), false));
	}

	void RetrieveAchievementCallbackMethod(JSONNode data){
		// On a null reply or a missing results array nothing is stored and the callback is not
		// called.
		if(data!=null){
			JSONArray achievementArray = data["results"].AsArray;
			if(achievementArray!=null){
				achievementList = getAchievementList(achievementArray);
				if(achievementCallback!=null){
					achievementCallback(achievementList);
				}
			}
		}
	}

	public static List<Achievement> getAchievementList(JSONArray achievementArray){
		List<Achievement> achievementList = new List<Achievement>();
		foreach(JSONNode item in achievementArray){
			string achievement_id = item["achievement_id"].Value;
			string title = item["title"].Value;
			string description = item["description"].Value;
			string image = item["image"].Value;
			bool hasUnlock = item["hasUnlock"].AsBool;
			achievementList.Add(new Achievement(achievement_id ,title,description,image,hasUnlock));
		}
		return achievementList;
	}

	/// <summary>
	/// Walks the rows the same way as getAchievementList but also reads object_name and
	/// object_value, returning each row as an AchievementReward typed as Reward.
	/// </summary>
	public static List<Reward> getAchievementRewardList(JSONArray achievementArray){
		List<Reward> rewardList = new List<Reward>();
		
		foreach(JSONNode item in achievementArray){
			string achievement_id = item["achievement_id"].Value;
			string title = item["title"].Value;
			string description = item["description"].Value;
			string image = item["image"].Value;
			string object_name= item["object_name"].Value;
			string object_value = item["object_value"].Value;
			rewardList.Add(new AchievementReward(object_name,object_value,achievement_id,title,description,image));
		}
		return rewardList;
	}
}
