/*
 * Client side of the server's item routes. Each public request method builds a form, posts it
 * through ServerEngine as a coroutine, and a private handler parses the JSON reply, updates shared
 * item state (PlayerInfo.PlayerItem, PlayerInfo.ItemPrice and the static dictionaries) and calls
 * the caller's delegate. When Config.DELTA_DNA_EVENT is set, convertItem and addItem first send
 * DeltaDNA analytics events built from the player level, gem balance, heart count and current
 * stage. Some callbacks live in instance fields, where a later call replaces one still waiting;
 * others are captured per request in a lambda.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using DeltaDNA;

public class ItemEngine : Singleton<ItemEngine>
{
	/// <summary>
	/// addItem compares its receiveFrom string with these names through ToString, so renaming a
	/// member changes which analytics branch a caller's string matches.
	/// </summary>
	public enum ReceiveType
	{
		GIFT,
		WHEEL_OF_FORTUNE,
		VIDEO,
		FRIEND_GIFT,
		FRUIT_REWARD, 
		MAILBOX
	}

	public enum ProductOrigin
	{
		STORE,
		WHEELFORTUNE,
		STAGESTART, 
		INMISSION, 
		HEARTS_MARKET, 
		REWARDED_VIDEO
	}

	public enum TransactionName
	{
		IAP_PURCHASE,
		GEMS_VIDEO,
		BOOSTER_PURCHASE,
		HEART_PURCHASE,
		UNLOCK_ISLAND,
		WHEELOFFORTUNE_TICKETS,
		CONTINUE
	}

	/// <summary>
	/// These dictionaries are static, so every instance shares them.
	/// </summary>
	public static Dictionary<string, Callback> callbackList = new Dictionary<string, Callback>();
	/// <summary>
	/// itemCount, itemDescription and itemType are written by updateItem, keyed by item name.
	/// </summary>
	public static Dictionary<string, int> itemCount = new Dictionary<string, int> ();
	/// <summary>
	/// itemPrice is merged into by each conversion reply, then passed to PlayerInfo.ItemPrice,
	/// which retrieveItemConversion checks as a cache.
	/// </summary>
	public static Dictionary<string, int> itemPrice = new Dictionary<string, int> ();
	public static Dictionary<string, string> itemDescription = new Dictionary<string, string> ();
	public static Dictionary<string, int> itemType = new Dictionary<string, int> ();

	/// <summary>
	/// Each request method that uses one of these fields overwrites it, so only the latest caller
	/// of that method is answered.
	/// </summary>
	public CallbackComplete retrieveItemCallbackAll;
	public CallbackComplete retrieveItemConversionCallbackAll;
	public Callback retrieveItemCallback;
	public Callback retrieveItemConversionCallback;
	public StorageCallback getItemStorageCallback;
	public ItemPopularCallback itemPopularCallback;

	public delegate void CallbackComplete (Dictionary<string, int> itemAll);
	public delegate void Callback (string itemName, int amount, string error = null);
	public delegate void UseItemGamePlayCallbackComplete (bool isComplete);
	public delegate void StorageCallback(string itemName, int maxStorage);
	public delegate void ItemPopularCallback(List<ItemPopular> itemPopularList = null);

	public static GameObject oldItemDialog = null;

	public void retrieveItem (string itemName = "", Callback callback = null, CallbackComplete callbackAll = null)
	{
		// Each call creates a fresh GameObject carrying a CallBackHelper and passes all the
		// arguments to it; this class keeps no state for the request.
		GameObject obj = new GameObject ();
		CallBackHelper helper = obj.AddComponent<CallBackHelper> ();
		helper.retrieveItem (itemName, callback, callbackAll);
	}

	public void getItemStorage(string itemName = "", StorageCallback _storageCallback = null)
	{
		WWWForm wwwf = new WWWForm ();
		wwwf.AddField ("item_name", itemName);
		getItemStorageCallback = _storageCallback;
		string url = CommonConfig.API_URL + "route=game/item/getItemStorage";
		StartCoroutine (ServerEngine.PostData (url, wwwf, GetItemStorageCallbackMethod));
	}

	/// <summary>
	/// The storage callback runs once per entry in "results", receiving its name and
	/// max_auto_increment; a reply without that array calls nothing.
	/// </summary>
	void GetItemStorageCallbackMethod (JSONNode data)
	{
		JSONArray jsonObjectArray = data ["results"].AsArray;
		if (jsonObjectArray != null) {
			foreach (JSONNode jsonObject in jsonObjectArray) {
				if (getItemStorageCallback != null)
					getItemStorageCallback (jsonObject ["name"].Value, jsonObject["max_auto_increment"].AsInt);
			}
		}
	}

	public void retrieveItemPopular(string stageID = "", ItemPopularCallback _itemPopularCallback = null)
	{
		WWWForm wwwf = new WWWForm ();
		// An empty stageID sends no stage_id field at all.
		if(stageID != string.Empty)
		{
			wwwf.AddField ("stage_id", stageID);
		}
		itemPopularCallback = _itemPopularCallback;
		string url = CommonConfig.API_URL + "route=game/item/popular";
		StartCoroutine (ServerEngine.PostData (url, wwwf, RetrieveItemPopularCallbackMethod));
	}

	void RetrieveItemPopularCallbackMethod (JSONNode data)
	{
		// This handler reads the array under "result", while the storage and conversion handlers
		// read "results".
		JSONArray jsonObjectArray = data ["result"].AsArray;
		if (jsonObjectArray != null) {
			List<ItemPopular> itemPopularList = new List<ItemPopular> ();
			foreach (JSONNode jsonObject in jsonObjectArray) {
				ItemPopular itemPopularObject = new ItemPopular ();
				itemPopularObject.itemPopularId = jsonObject ["item_id"].Value;
				itemPopularObject.name = jsonObject ["name"].Value;
				itemPopularObject.type = jsonObject ["type"].AsInt;
				itemPopularObject.itemType = jsonObject["item_type"].AsInt;

				itemPopularList.Add (itemPopularObject);
			}

			if(itemPopularCallback != null)
			{
				itemPopularCallback(itemPopularList);
			}
		}
		else
		{
			// When the array is missing, the callback still runs once, with null instead of a
			// list.
			if(itemPopularCallback != null)
			{
				itemPopularCallback(null);
			}
		}
	}


	public void retrieveItemConversion (string itemName = "", CallbackComplete callbackAll = null)
	{
		WWWForm wwwf = new WWWForm ();
		if (itemName != string.Empty) {
			LogManager.Log ("Get Item Conversion : "+itemName);
			wwwf.AddField ("convert_item_name", itemName);
		}

		retrieveItemConversionCallbackAll = callbackAll;
		// Cache path: when the caller passes callbackAll and PlayerInfo already holds prices,
		// callbackAll runs at once with those prices and no request is sent, whatever itemName is.
		// Without callbackAll, a request is always sent.
		if (retrieveItemConversionCallbackAll != null && Singleton<PlayerInfo>.instance.ItemPrice.Count > 0) {
			retrieveItemConversionCallbackAll (Singleton<PlayerInfo>.instance.ItemPrice);
		} else {
			string url = CommonConfig.API_URL + "route=game/item/getItemConversion";
			StartCoroutine (ServerEngine.PostData (url, wwwf, RetrieveItemConversionCallbackMethod));
		}
	}

	/// <summary>
	/// As the two-argument form, and callback also gets each converted item with its price.
	/// </summary>
	public void retrieveItemConversion (string itemName, Callback callback, CallbackComplete callbackAll)
	{
		// The per-item callback stays in the field after this call, so replies to later
		// two-argument calls also invoke it. On the cache path it is not called at all.
		retrieveItemConversionCallback = callback;
		retrieveItemConversion (itemName, callbackAll);
	}

	void RetrieveItemConversionCallbackMethod (JSONNode data)
	{
		if (data != null) {
			JSONArray jsonObjectArray = data ["results"].AsArray;
			if (jsonObjectArray != null) {
				foreach (JSONNode jsonObject in jsonObjectArray) {
					string item_name = jsonObject ["name"].Value;
					int item_price = jsonObject ["price"].AsInt;
					// Entries merge into the static itemPrice: a name already present gets the new
					// price, and names not in this reply keep their old prices.
					itemPrice [item_name] = item_price;
					if (retrieveItemConversionCallback != null)
						retrieveItemConversionCallback (item_name, item_price);
				}
				// The cache check in retrieveItemConversion reads this value, so once a reply with
				// at least one price arrives, later calls that pass callbackAll are answered
				// locally.
				Singleton<PlayerInfo>.instance.ItemPrice = itemPrice;
				if (retrieveItemConversionCallbackAll != null)
					retrieveItemConversionCallbackAll (itemPrice);
			}
		}
	}

	public void convertItem (string fromItem, string toItem, Callback callback = null, string transactionName = null, string productOrigin = "")
	{
		WWWForm wwwf = new WWWForm ();
		LogManager.Log ("Convert Item : "+fromItem+" to Item : "+toItem);
		wwwf.AddField ("from_item_name", fromItem);
		wwwf.AddField ("to_item_name", toItem);
		string url = CommonConfig.API_URL + "route=game/item/convertItem";
		// The analytics event is sent before the request, so it is recorded even if the server
		// then refuses the conversion.
		if (Config.DELTA_DNA_EVENT) {
			int level = 0;
			if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey ("level")) {
				level = Singleton<PlayerInfo>.instance.LevelInfo ["level"];
			}
			// For a gem spend, the gems logged are the target's price from ItemPrice, or 1 when
			// the price is unknown. For example, converting to an item priced 5 logs GEM 5 spent
			// and that item ×1 received.
			if (fromItem == "gem") {
				int toItemGemPrice = 1;
				if (Singleton<PlayerInfo>.instance.ItemPrice.ContainsKey (toItem)) {
					toItemGemPrice = Singleton<PlayerInfo>.instance.ItemPrice [toItem];
				}
				EventBuilder eb = new EventBuilder ()
					.AddParam ("userLevel", level)
					.AddParam ("productsSpent",
						 new ProductBuilder ()
						.AddVirtualCurrency ("GEM", "GEM", toItemGemPrice)
					)
					.AddParam ("productsReceived",
						 new ProductBuilder ()
						.AddItem (toItem.ToUpper (), getItemTypeFromItemName (toItem), 1)
					)
				.AddParam ("transactionName", transactionName)
				.AddParam ("transactionType", "VIRTUAL_CURRENCY_TRADE")
				.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
				.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount)
				.AddParam ("productOrigin", productOrigin)
				.AddParam ("missionName", StageEngine.currentStage.ToString ());
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
			} else {
				// For any other source item, one unit of fromItem is logged as spent, typed by
				// getItemTypeFromItemName.
				EventBuilder eb = new EventBuilder ()
					.AddParam ("userLevel", level)
					.AddParam ("productsSpent",
						new ProductBuilder ()
						.AddItem (fromItem, getItemTypeFromItemName (fromItem), 1)
					)
					.AddParam ("productsReceived",
						new ProductBuilder ()
						.AddItem (toItem.ToUpper (), getItemTypeFromItemName (toItem), 1)
					)
				.AddParam ("transactionName", transactionName)
				.AddParam ("transactionType", "VIRTUAL_CURRENCY_TRADE")
				.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
				.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount)
				.AddParam ("productOrigin", productOrigin)
				.AddParam ("missionName", StageEngine.currentStage.ToString ());
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
			}
		}
		// The callback is captured in the lambda, so overlapping conversions each answer their own
		// caller.
		StartCoroutine (ServerEngine.PostData (url, wwwf, data => ConvertItemCallbackMethod (data, callback)));
	}

	/// <summary>
	/// The handler passes an empty name and 0 in both cases; only the error argument differs, and
	/// it is null on success. Local item counts are not changed here.
	/// </summary>
	void ConvertItemCallbackMethod (JSONNode data, Callback convertItemCallback)
	{
		string error = data["error"].Value;
		if (convertItemCallback == null)
			return;
		if (string.IsNullOrEmpty (error))
		{
			convertItemCallback (string.Empty, 0, null);
		}
		else
		{
			convertItemCallback(string.Empty, 0, error);
		}
	}



	/// <summary>
	/// Overwrites all three static entries for the name, so a later call replaces every field of
	/// the earlier one.
	/// </summary>
	public static void updateItem (string itemName, int amount, string description, int type)
	{
		itemCount [itemName] = amount;
		itemDescription [itemName] = description;
		itemType [itemName] = type;
	}

	public void addItem (string itemName = "", int amount = 1, Callback callback = null, string receiveFrom = "", string transactionName = "", string productOrigin = "")
	{
		WWWForm wwwf = new WWWForm ();
		LogManager.Log ("add item : " + itemName);
		wwwf.AddField ("item_name", itemName);
		wwwf.AddField ("amount", amount);
		string url = CommonConfig.API_URL + "route=game/item/addItem";

		// The level stays 0 when PlayerInfo has no "level" entry.
		int level = 0;
		if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
			level = Singleton<PlayerInfo>.instance.LevelInfo ["level"];
		}

		// Analytics only run when the flag is set and receiveFrom is non-empty. An itemCollected
		// event is always sent first; the branches below may then add a transaction event.
		if (Config.DELTA_DNA_EVENT && (receiveFrom != string.Empty)) {
			if(itemName == "gem")
			{
				EventBuilder eb = new EventBuilder()
					.AddParam ("userLevel", level)
					.AddParam ("clientVersion", BundleVersionBindings.BundleVersion)
					.AddParam ("reward", new EventBuilder ()
						.AddParam ("rewardProducts", new ProductBuilder()
							.AddVirtualCurrency ("GEMS", "GEMS", amount)
						)
						.AddParam ("rewardName", receiveFrom)
						);
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("itemCollected", eb);
			}
			else
			{
				EventBuilder eb = new EventBuilder()
					.AddParam ("userLevel", level)
					.AddParam ("clientVersion", BundleVersionBindings.BundleVersion)
					.AddParam ("reward", new EventBuilder ()
						.AddParam ("rewardProducts", 
							new ProductBuilder()
							.AddItem(itemName.ToUpper(), getItemTypeFromItemName(itemName), amount)
						)
					.AddParam ("rewardName", receiveFrom)
				);
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("itemCollected", eb);
			}
			// For a video reward of gems, one VIDEO is logged as spent and the gem amount as
			// PREMIUM_GRIND currency received.
			if (receiveFrom == ReceiveType.VIDEO.ToString () && "gem" == itemName) {
				EventBuilder eb = new EventBuilder ()
					.AddParam ("missionName", StageEngine.currentStage.ToString ())
					.AddParam ("userLevel", level)
					.AddParam ("productsSpent", 
						new ProductBuilder ()
						.AddItem ("VIDEO", "VIDEO", 1)
					)
				.AddParam ("productsReceived",
						new ProductBuilder ()
						.AddVirtualCurrency ("GEMS", "PREMIUM_GRIND", amount)
					)
				.AddParam ("transactionType", "REWARD_CURRENCY_TRADE")
				.AddParam ("transactionName", transactionName)
				.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
				.AddParam ("productOrigin", productOrigin)
				.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount);

				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
			} else if (receiveFrom == ReceiveType.VIDEO.ToString ()) {
				EventBuilder eb = new EventBuilder ()
					.AddParam ("missionName", StageEngine.currentStage.ToString ())
					.AddParam ("userLevel", level)
					.AddParam ("productsSpent", 
						new ProductBuilder ()
						.AddItem ("VIDEO", "VIDEO", 1)
					)
				.AddParam ("productsReceived",
						new ProductBuilder ()
						.AddVirtualCurrency ("TICKET", "TICKET", amount)
					)
				.AddParam ("transactionType", "REWARD_CURRENCY_TRADE")
				.AddParam ("transactionName", transactionName)
				.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
				.AddParam ("productOrigin", productOrigin)
				.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount);

				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
			} 
			else if (receiveFrom == ReceiveType.WHEEL_OF_FORTUNE.ToString ()) 
			{
				if ("gem" == itemName) {
					EventBuilder eb = new EventBuilder ()
						.AddParam ("missionName", StageEngine.currentStage.ToString ())
						.AddParam ("userLevel", level)
						.AddParam ("productsSpent", 
							new ProductBuilder ()
							.AddItem ("TICKET", "TICKET", 1)
						)
					.AddParam ("productsReceived",
							new ProductBuilder ()
							.AddVirtualCurrency ("GEM", "GEM", amount)
						)
					.AddParam ("transactionType", "REWARD_CURRENCY_TRADE")
					.AddParam ("transactionName", transactionName)
					.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
					.AddParam ("productOrigin", productOrigin)
					.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount);

					Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
				}
				else
				{
					EventBuilder eb = new EventBuilder ()
						.AddParam ("missionName", StageEngine.currentStage.ToString ())
						.AddParam ("userLevel", level)
						.AddParam ("productsSpent", 
							new ProductBuilder ()
							.AddItem ("TICKET", "TICKET", 1)
						)
					.AddParam ("productsReceived",
							new ProductBuilder ()
							.AddItem (itemName.ToUpper (), "BOOSTER", 1)
						)
					.AddParam ("transactionType", "REWARD_CURRENCY_TRADE")
					.AddParam ("transactionName", transactionName)
					.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
					.AddParam ("productOrigin", productOrigin)
					.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount);

					Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
				}
			}
			else if (receiveFrom == ReceiveType.GIFT.ToString ()) {
				EventBuilder eb = new EventBuilder ()
					.AddParam ("missionName", StageEngine.currentStage.ToString ())
					.AddParam ("userLevel", level)
					.AddParam ("productsSpent", 
						new ProductBuilder ()
						.AddItem ("GIFT", "GIFT", 1)
					)
				.AddParam ("productsReceived",
						new ProductBuilder ()
						.AddItem (itemName.ToUpper (), "BOOSTER", 1)
					)
				.AddParam ("transactionType", "REWARD_CURRENCY_TRADE")
				.AddParam ("transactionName", transactionName)
				.AddParam ("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem ["gem"])
				.AddParam ("productOrigin", productOrigin)
				.AddParam ("livesBalance", Singleton<HeartEngine>.instance.HeartCount);

				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("transaction", eb);
			}
		}

		StartCoroutine (ServerEngine.PostData (url, wwwf, data => AddItemCallbackMethod (data, callback)));
	}

	/// <summary>
	/// A null reply calls nothing.
	/// </summary>
	void AddItemCallbackMethod (JSONNode data, Callback addItemCallback)
	{
		if (data != null) {
			JSONArray jsonObjectArray = data ["result"].AsArray;
			if (jsonObjectArray != null) {
				foreach (JSONNode jsonObject in jsonObjectArray) {
					string name = jsonObject ["name"].Value;
					int amount = jsonObject ["amount"].AsInt;
					// The local count is set to the amount the server returns, not added to the
					// old value.
					Singleton<PlayerInfo>.instance.PlayerItem [name] = amount;
					if (addItemCallback != null) {
						addItemCallback (name, amount);
					}
				}
			} else if (addItemCallback != null) {
				// A refused grant has no result: the caller gets the error instead.
				addItemCallback (string.Empty, 0, data ["error"].Value);
			}
		}
	}

	/// <summary>
	/// Only item_name is sent. The callback is captured per request, and the list and
	/// gameplay-callback parameters are not read in this overload.
	/// </summary>
	public void useItem (string itemName, Callback callback = null, Dictionary<string, int> useItemList = null, UseItemGamePlayCallbackComplete useItemGamePlayCallbackComplete = null)
	{
		string url = CommonConfig.API_URL + "route=game/item/useItem";
		LogManager.Log ("Use Item : "+itemName);
		WWWForm wwwf = new WWWForm ();
		wwwf.AddField ("item_name", itemName);
		StartCoroutine (ServerEngine.PostData (url, wwwf, data => UseItemCallbackMethod (data, callback)));
	}

	public void useItem (Dictionary<string, int> useItemList, UseItemGamePlayCallbackComplete useItemGamePlayCallbackComplete = null)
	{
		string url = CommonConfig.API_URL + "route=game/item/useItem";
				string[] list = new string[useItemList.Count];
				string itemListText = "[";
				int cnt = 0;

				int level = 0;
				if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey ("level")) {
					level = Singleton<PlayerInfo>.instance.LevelInfo ["level"];
				}

				foreach (string item_name in useItemList.Keys) {
					// Each entry becomes a JSON object, so {x: 2} yields [{"item_name" :
					// "x","amount" : 2}]. An empty dictionary yields "[]".
					list [cnt++] = "{\"item_name\" : \""+item_name+"\",\"amount\" : "+useItemList[item_name]+"}";
				}
				itemListText += string.Join(",", list);
				itemListText += "]";
				Dictionary<string, string> wwwf = new Dictionary<string, string> ();

				wwwf.Add ("items", itemListText);
				// The list goes as a single "items" field through BytePostData rather than a
				// WWWForm.
				StartCoroutine (ServerEngine.BytePostData (url, wwwf, data => UseItemListCallbackMethod (data, useItemGamePlayCallbackComplete)));
	}

	void UseItemCallbackMethod (JSONNode data, Callback useItemCallback)
	{
		string error = data ["error"].Value;
		if (useItemCallback != null) {
			JSONClass jsonObject = data ["result"].AsObject;
			// Runs only when a callback was set, so without one the local count is not updated; a
			// reply without a result (an error) leaves it as it was.
			int amount = jsonObject == null ? 0 : jsonObject ["amount"].AsInt;
			string name = jsonObject == null ? string.Empty : jsonObject ["name"].Value;
			if (jsonObject != null)
				Singleton<PlayerInfo>.instance.PlayerItem [name] = amount;
			useItemCallback (name, amount, error);

			// The item-specific hook runs only after the caller's callback, and only on success
			// for a name registered in CommonConfig.ITEM_CALLBACK; GamePlay.itemUsedCallback is
			// then notified.
			if (string.IsNullOrEmpty (error) && CommonConfig.ITEM_CALLBACK.ContainsKey (name)) {
				CommonConfig.ITEM_CALLBACK [name] ();
				GamePlay.itemUsedCallback (name);
			}
		}
	}

	/// <summary>
	/// Only the error field is checked: an empty error reports true. The reply's item data is not
	/// read, so local counts are unchanged.
	/// </summary>
	void UseItemListCallbackMethod (JSONNode data, UseItemGamePlayCallbackComplete useItemGamePlayCallbackComplete)
	{
		string error = data ["error"].Value;
		if (useItemGamePlayCallbackComplete != null) {
			if (string.IsNullOrEmpty (error)) {
				useItemGamePlayCallbackComplete (true);
			} else {
				useItemGamePlayCallbackComplete (false);
			}
		}
	}

	/// <summary>
	/// Builds an ItemReward per array entry, typed as Reward in the list; an empty array returns an
	/// empty list.
	/// </summary>
	public static List<Reward> getItemRewardList (JSONArray itemRewardArray)
	{
		List<Reward> itemRewardList = new List<Reward> ();

		foreach (JSONNode itemRewardObject in itemRewardArray) {

			ItemReward itemObject = new ItemReward ();

			itemObject.item_id = itemRewardObject ["item_id"].AsInt;
			itemObject.name = itemRewardObject ["name"].Value;
			itemObject.type = itemRewardObject ["type"].Value;
			// amount and object_value both come from the "object_value" field, one parsed as an
			// int and one kept as text.
			itemObject.amount = itemRewardObject ["object_value"].AsInt;
			itemObject.image = itemRewardObject ["image"].Value;

			itemObject.object_name = itemRewardObject ["object_name"].Value;
			itemObject.object_value = itemRewardObject ["object_value"].Value;

			itemRewardList.Add (itemObject);
		}

		return itemRewardList;
	}

	/// <summary>
	/// Maps item names to analytics types: "gem" gives GEMS, "heart" gives HEART and anything else
	/// gives BOOSTER. The match is case-sensitive, so "Gem" gives BOOSTER.
	/// </summary>
	public string getItemTypeFromItemName(string itemName)
	{
		string itemType = string.Empty;
		if (itemName.Equals ("gem")) {
			itemType = "GEMS";
		} else if (itemName.Equals("heart")) {
			itemType = "HEART";
		} else {
			itemType = "BOOSTER";
		}
		return itemType;
	}
}
