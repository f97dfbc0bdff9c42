/*
 * Fetches the player's items from the server on a short-lived object. retrieveItem stores two
 * optional callbacks and posts the request. The reply handler updates ItemEngine for each item and
 * calls the per-item callback each time. It then copies ItemEngine's tables into PlayerInfo and
 * calls the all-items callback. A null reply or one without a results array gets a single per-item
 * call with an empty name and zero.
 */
using UnityEngine;
using SimpleJSON;

public class CallBackHelper : MonoBehaviour {

	public ItemEngine.Callback retrieveItemCallback;
	public ItemEngine.CallbackComplete retrieveItemCallbackAll;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void retrieveItem(string itemName = "",ItemEngine.Callback callback=null,ItemEngine.CallbackComplete callbackAll=null){
		WWWForm form = new WWWForm(); 
		// With an empty item name, no item_name field is sent.
		if(itemName!=string.Empty){
			LogManager.Log("Get Item : "+itemName);
			form.AddField("item_name", itemName);
		}
		retrieveItemCallback = callback;
		retrieveItemCallbackAll = callbackAll;

		string url = CommonConfig.API_URL + "route=game/item/getItem";
		
		StartCoroutine(ServerEngine.PostData(url,form,new ServerEngine.Callback(RetrieveItemCallbackMethod), false));
	}

	void RetrieveItemCallbackMethod(JSONNode data)
	{
		if(data!=null){
			JSONArray itemArray = data["results"].AsArray;
			if(itemArray!=null){
				foreach(JSONNode item in itemArray){
					string itemName = item["name"].Value;
					string description = item["description"].Value;
					int count = item["amount"].AsInt;
					int type = item["type"].AsInt;

					ItemEngine.updateItem(itemName,count,description,type);

					// Any positive unlimited_heart amount turns on the heart engine's unlimited
					// flag; a zero amount does not turn it off.
					if(itemName == "unlimited_heart" && count > 0){
						Singleton<HeartEngine>.instance.HasUnlimitedHeart = true;
					}

					if(retrieveItemCallback!=null){
						retrieveItemCallback(itemName,count);
					}

				}
				// Assigned only after every row has been applied to ItemEngine.
				Singleton<PlayerInfo>.instance.PlayerItem = ItemEngine.itemCount;
				Singleton<PlayerInfo>.instance.ItemType = ItemEngine.itemType;
				Singleton<PlayerInfo>.instance.ItemDescription = ItemEngine.itemDescription;
				if(retrieveItemCallbackAll!=null){
					retrieveItemCallbackAll(ItemEngine.itemCount);
				}

			}else{
				if(retrieveItemCallback!=null){
					retrieveItemCallback(string.Empty, 0);
				}
			}
		}else{
			if(retrieveItemCallback!=null){
				retrieveItemCallback(string.Empty, 0);
			}
		}
		// Runs on every reply path, so each helper object serves one request.
		Destroy(this.gameObject,4);  // destroys this object in 4 seconds
	}
}
