/*
 * Sets up Android push messages and the review reward. Init starts AndroidPaymentEngine, then
 * subscribes to GoogleCloudMessageService events and registers the device. A successful
 * registration leads to registerDeviceToken, which posts the registration id to the server if the
 * player is logged in. GetGemFromReviewNotify posts to the writeReview route and passes the parsed
 * rewards to its callback.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class PushEngine : Singleton<PushEngine>
{
	public delegate void RewardCallback(List<Reward> rewardList);

	private PushEngine.RewardCallback rewardCallback;

	public void Init()
	{
		AndroidPaymentEngine.init();
		this.SetupAndroidPushEvent();
	}

	/// <summary>
	/// The listeners are added before RgisterDevice is called, so its result events find a handler.
	/// </summary>
	private void SetupAndroidPushEvent()
	{
		Singletone<GoogleCloudMessageService>.instance.addEventListener("cloud_message_service_registration_failed", new EventHandlerFunction(this.OnRegFailed));
		Singletone<GoogleCloudMessageService>.instance.addEventListener("cloud_message_service_registration_recived", new EventHandlerFunction(this.OnRegSuccess));
		Singletone<GoogleCloudMessageService>.instance.addEventListener("cloud_message_loaded", new EventHandlerFunction(this.OnMessageLoaded));
		Singletone<GoogleCloudMessageService>.instance.RgisterDevice("YOUR_GCM_SENDER_ID");
	}

	private void OnRegFailed()
	{
		LogManager.Log("Push OnRegFailed");
	}

	private void OnRegSuccess()
	{
		LogManager.Log("Push OnRegSuccess registration id = " + Singletone<GoogleCloudMessageService>.instance.registrationId);
		this.registerDeviceToken();
	}

	private void OnMessageLoaded()
	{
		// Shows the last message in a native dialog as well as writing it to the log.
		AndroidNative.showMessage("OnMessageLoaded", "Last GCM Message: " + Singletone<GoogleCloudMessageService>.instance.lastMessage);
		LogManager.Log("Push OnMessageLoaded Last GCM Message = " + Singletone<GoogleCloudMessageService>.instance.lastMessage);
	}

	public static string androidDeviceToken()
	{
		string registrationId = Singletone<GoogleCloudMessageService>.instance.registrationId;
		LogManager.Log("REGISTRATION RECIVED " + registrationId);
		return registrationId;
	}

	public void registerDeviceToken()
	{
		LogManager.Log("registerDeviceToken");
		// When no player is logged in nothing is posted, and no retry is scheduled here.
		if (PlayerInfo.IsLoggedIn)
		{
			string deviceToken = string.Empty;
			WWWForm form = new WWWForm();
			deviceToken = PushEngine.androidDeviceToken();
			form.AddField("device_token", deviceToken);
			form.AddField("os", "Android");
			string url = CommonConfig.API_URL + "route=game/app/registerDeviceToken";
			LogManager.Log("registerDeviceToken try to regist push with url = " + url);
			LogManager.Log("registerDeviceToken try to regist push with device token = " + deviceToken);
			base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.DoneRegisterDeviceToken), false));
		}
	}

	public void GetGemFromReviewNotify(PushEngine.RewardCallback callback)
	{
		this.rewardCallback = callback;
		WWWForm form = new WWWForm();
		string url = CommonConfig.API_URL + "route=game/app/writeReview";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.CreateRewardList), false));
	}

	private void CreateRewardList(JSONNode data)
	{
		// Reads the key results rather than result; when it or its item array is missing, the
		// callback gets an empty list.
		JSONClass results = data["results"].AsObject;
		List<Reward> list = new List<Reward>();
		if (results != null && results["item"] != null)
		{
			JSONArray items = results["item"].AsArray;
			list = ItemEngine.getItemRewardList(items);
		}
		if (this.rewardCallback != null)
		{
			this.rewardCallback(list);
		}
	}

	/// <summary>
	/// Only logs the outcome of result read as a bool; nothing is passed back to any caller.
	/// </summary>
	private void DoneRegisterDeviceToken(JSONNode data)
	{
		LogManager.Log("DoneRegisterDeviceToken");
		if (data != null)
		{
			bool success = data["result"].AsBool;
			if (success)
			{
				LogManager.Log("push regist completed");
			}
			else
			{
				LogManager.Log("push regist failed");
			}
		}
	}
}
