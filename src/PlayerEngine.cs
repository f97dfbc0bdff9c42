/*
 * Fetches the player's level from the server, converts the result into a string-to-int dictionary,
 * stores it in PlayerInfo.ToLevelInfo and hands it to an optional callback.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEngine : Singleton<PlayerEngine>
{
	public delegate void CallbackComplete(Dictionary<string, int> levelInfo);

	public PlayerEngine.CallbackComplete retriveLevelCallback;

	public void retrieveLevel(PlayerEngine.CallbackComplete callback = null)
	{
		WWWForm form = new WWWForm();
		this.retriveLevelCallback = callback;
		string url = CommonConfig.API_URL + "route=game/player/level";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.RetrieveLevelCallbackMethod), false));
	}

	/// <summary>
	/// The callback runs only when the reply and its result object both exist, so a failed request
	/// never calls the caller back.
	/// </summary>
	private void RetrieveLevelCallbackMethod(JSONNode data)
	{
		if (data != null)
		{
			JSONClass result = data["result"].AsObject;
			if (result != null)
			{
				Dictionary<string, int> levelInfo = PlayerEngine.getLevelInfo(result);
				Singleton<PlayerInfo>.instance.ToLevelInfo = levelInfo;
				if (this.retriveLevelCallback != null)
				{
					this.retriveLevelCallback(levelInfo);
				}
			}
		}
	}

	/// <summary>
	/// percentage is truncated, so 73.9 becomes 73, and bonus is turned into a percent by
	/// convertLevelBonus.
	/// </summary>
	public static Dictionary<string, int> getLevelInfo(JSONNode levelData)
	{
		Dictionary<string, int> levelInfo = new Dictionary<string, int>();
		levelInfo["level"] = levelData["level"].AsInt;
		levelInfo["exp"] = levelData["exp"].AsInt;
		levelInfo["next"] = levelData["next"].AsInt;
		levelInfo["percentage"] = (int)levelData["percentage"].AsFloat;
		levelInfo["bonus"] = PlayerEngine.convertLevelBonus(levelData["bonus"].AsFloat);
		return levelInfo;
	}

	/// <summary>
	/// Treats bonus as a multiplier and rounds to the nearest integer: 1.25 gives 25, 1.0 gives 0
	/// and 0.9 gives -10.
	/// </summary>
	public static int convertLevelBonus(float bonus)
	{
		return Mathf.RoundToInt((bonus - 1f) * 100f);
	}
}
