/*
 * Fetches achievements from the game API and unlocks their rewards. retrieveFruitList posts for
 * type "tile", rebuilds the static fruitList from the results array and hands it to the stored
 * callback. retrieveFruitReward posts an achievement id and passes the parsed reward items to its
 * own callback. Each request overwrites its stored callback, so only the latest caller is
 * answered.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;


public class FruitListEngine : Singleton<FruitListEngine> {
	public delegate void Callback (List<Reward> rewardList);
	public Callback unlockCallback;

	public delegate void CallbackComplete (List<Fruit> fruitList);
	public CallbackComplete FruitListCallback;

	public static List<Fruit> fruitList = new List<Fruit> ();
	
	public void retrieveFruitList(CallbackComplete callBackComplete = null) {
		WWWForm form = new WWWForm ();

		FruitListCallback = callBackComplete;
		string url = CommonConfig.API_URL + "route=game/achievement";

		form.AddField ("type_name", "tile");

		if (PlayerInfo.IsLoggedIn) {
			StartCoroutine(ServerEngine.PostData (url, form, new ServerEngine.Callback (RetrieveFruitListCallbackMethod), true));
		}
		else {
			StartCoroutine (ServerEngine.ForcePostData (url, form, new ServerEngine.Callback (RetrieveFruitListCallbackMethod), true));
		} 
	}

	public void retrieveFruitReward(string achievement_id, Callback callbackComplete) {
		WWWForm form = new WWWForm ();
		unlockCallback = callbackComplete;

		string url = CommonConfig.API_URL + "route=game/achievement/unlock";
		
		form.AddField ("achievement_id", achievement_id);

		StartCoroutine (ServerEngine.PostData (url, form, new ServerEngine.Callback (RetrieveFruitRewardCallback), true));
	}	

	
	
	private void RetrieveFruitRewardCallback(JSONNode data) {
		
		// An empty reward list is still delivered when results holds no item array.
		JSONClass node = data ["results"].AsObject;
		List<Reward> rewardList = new List<Reward> ();
		if (node != null && node ["item"] != null) {
			JSONArray array = node ["item"].AsArray;

			rewardList = ItemEngine.getItemRewardList(array);
		}
		
		
		
		if (unlockCallback != null) {
			unlockCallback (rewardList);
		}
		
	}
	
	private void RetrieveFruitListCallbackMethod(JSONNode data) {
		// The old list is replaced before parsing, so a null response leaves fruitList empty and
		// runs no callback.
		fruitList = new List<Fruit>();
		if (data != null) {
			int count = 0;
			JSONArray array = data ["results"].AsArray;
			if (array != null) {
				foreach (JSONNode node in array) {
					string achievement_id = node ["achievement_id"].Value;
					string title = node ["title"].Value;
					string description = node ["description"].Value;
					string image = node ["image"].Value;
					bool hasUnlock = node ["hasUnlock"].AsBool;
					bool getReward = node ["getReward"].AsBool;

					// number and gem come from a nested optional object on each entry.
					string number = node["optional"]["number"].Value;
					string gem = node["optional"]["gem"].Value;

					fruitList.Add(new Fruit(achievement_id, title, description, image, hasUnlock, number, gem, getReward));
					if(hasUnlock) {
						count ++;
					}
				}
				
				// The stored count only grows. Going from 3 to 5 unlocked sets the new-achievement
				// flag and saves 5, while a drop to 2 changes nothing.
				int prevCount = PlayerPrefs.GetInt ("ACHIEVEMENT_COUNT");
				if(count > prevCount) {
					PlayerPrefs.SetInt ("IS_NEW_ACHIEVEMENT", 1);
					PlayerPrefs.SetInt ("ACHIEVEMENT_COUNT", count);
					PlayerPrefs.Save();
				}
				if (FruitListCallback != null) {
					FruitListCallback(fruitList);
				}
			}
		}
	}
}
