/*
 * Tracks the player's heart count through the server. retrieveHeart posts to the item renew route,
 * and its reply sets heartCount and passes time_left to the caller. removeHeart posts a heart use
 * and reports whether the reply was free of errors. Each request keeps its callback in a public
 * field, so a later call replaces a callback whose reply has not arrived yet. HasUnlimitedHeart is
 * a local flag with no server call.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class HeartEngine : Singleton<HeartEngine>
{

	/// <summary>
	/// Nullable, so a flag that was never set reads as false through GetValueOrDefault.
	/// </summary>
	bool? hasUnlimitedHeart;
	int heartCount;

	public CallbackComplete heartCallback;
	public Callback removeCallback;
	public delegate void CallbackComplete(float time_left);
	public delegate void Callback(bool results);

	public bool HasUnlimitedHeart {
		get {
			return this.hasUnlimitedHeart.GetValueOrDefault ();
		}
		set {
			hasUnlimitedHeart = value;
		}
	}

	public int HeartCount { 
		get {
			return heartCount;
		} 
	}

	public void retrieveHeart (CallbackComplete callbackAll = null)
	{
		WWWForm wwwf = new WWWForm ();
		wwwf.AddField ("item_name", "heart");
		heartCallback = callbackAll;
		string url = CommonConfig.API_URL + "route=game/item/renew";
		StartCoroutine (ServerEngine.PostData (url, wwwf, RetrieveHeartCallbackMethod));
	}

	void RetrieveHeartCallbackMethod (JSONNode data)
	{
		// A null reply leaves heartCount unchanged and does not call the callback.
		if (data != null) {
			JSONArray jsonObjectArray = data ["results"].AsArray;
			// Only the first results entry is read: its item amount becomes the count, and its
			// time_left goes to the callback.
			JSONNode jsonObject = jsonObjectArray [0] ["item"].AsObject;
			int amount = jsonObject ["amount"].AsInt;
			float time_left = jsonObjectArray [0] ["time_left"].AsFloat;

			heartCount = amount;
			if (heartCallback != null)
				heartCallback (time_left);
		}
	}

	public void removeHeart (Callback callback = null)
	{
		WWWForm wwwf = new WWWForm ();
		wwwf.AddField ("item_name", "heart");
		removeCallback = callback; 
		string url = CommonConfig.API_URL + "route=game/item/useItem";
		StartCoroutine (ServerEngine.PostData (url, wwwf, RetrieveRemoveCallbackMethod));
	}

	void RetrieveRemoveCallbackMethod (JSONNode data)
	{
		// True only for a reply without an error; a failed request or a server-side error reads as
		// false.
		if (removeCallback != null)
			removeCallback (data != null && string.IsNullOrEmpty (data ["error"].Value));
	}
}
