/*
 * Static wrapper around the Facebook SDK for init, login, requests, feed, Graph API posts and
 * canvas payments. Callers pass callbacks that are kept in static fields and fired from SDK
 * callbacks. Init reports through OnInitComplete and login through LoginCallback. LoginCallback
 * may first link a guest account via FBEngine before ConnectFBCallback clears guest data, loads
 * the token prefab and requests initial data. When analytics events are enabled and a login
 * callback is set, it also sends a social event and, after a /me lookup, a player update event.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using Facebook;
using DeltaDNA;

public class FBConnect
{
	private static string lastResponse = string.Empty;
	public static void CallFBInit()
	{
		// This overload leaves fbCompleteCallback as it was, so a callback stored by an earlier
		// init call still fires.
		FB.Init(OnInitComplete, OnHideUnity, null);
	}
	public static void CallFBInit(SuccessCallback successCallback)
	{
		fbCompleteCallback	= successCallback;
		FB.Init(OnInitComplete, OnHideUnity, null);
        
	}

    static void LoginCallback(FBResult response)
    {
    	if (response.Error != null)
        {
            lastResponse = "Error Response:\n" + response.Error;
        }
        else if (!FB.IsLoggedIn)
        {
            lastResponse = "Login cancelled by Player";
        }
        else
   		{
			// When a guest token is stored, the local heart_storage key is deleted and the guest
			// account is linked on the server first. ConnectFBCallback then runs from FBEngine's
			// reply.
			if (PlayerPrefs.HasKey(GuestConnect.token_key)) {
				PlayerPrefs.DeleteKey("heart_storage");
				Singleton<FBEngine>.instance.connectFB(new FBEngine.Callback(ConnectFBCallback));
			}else{
				ConnectFBCallback();
			}
   		}
   		LogManager.Log(lastResponse);
    }

	public static void ConnectFBCallback(){
		// clear guest data
		GuestConnect.ClearGuest();

		// load token
		GameObject.Instantiate(Resources.Load("Prefabs/Token"));

		// request init api
		InitBase.retrieveInitialData();

		// The analytics events below are sent only when a login callback is set, since they sit
		// inside this check.
		if(loginSuccessCallback!=null)
		{
			loginSuccessCallback();
			if (Config.DELTA_DNA_EVENT) {
				int playerLevel = 0;
				// Level defaults to 0 when PlayerInfo has no level entry.
				if(Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")){
					playerLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
				}

				//get playerinfo
		        FB.API("/me", Facebook.HttpMethod.GET, (FBResult result) =>
		        {
		            LogManager.Log(result.Text);

		            
					// send player update event
					JSONNode data = JSONEngine.ParseToJSONNode(result.Text);
					string birthday = data["birthday"].Value;
					// The birth year is the last four characters of the birthday parsed as an int;
					// an empty birthday gives 0.
					int year = (birthday.Length <= 0) ? 0: int.Parse(birthday.Substring(birthday.Length-4, 4));

					EventBuilder evt = new EventBuilder().AddParam("clientVersion", BundleVersionBindings.BundleVersion)
							.AddParam("userLevel", playerLevel)
							.AddParam("email", data["email"].Value)
							.AddParam("gender", data["gender"].Value.ToUpper())
							.AddParam("userCountry", data["locale"].Value.Substring(data["locale"].Value.Length-2))
							.AddParam("birthYear", year);

					Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("playerUpdate", evt);
		        });
		        
				// This social event is sent immediately, without waiting for the /me reply.
				EventBuilder eventBuilder = new EventBuilder().AddParam("clientVersion", BundleVersionBindings.BundleVersion)
						.AddParam("userLevel", playerLevel)
						.AddParam("socialType", "LOGIN_FACEBOOK");

				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("social", eventBuilder);
                
			}
		}
		
	}



	private static void OnInitComplete()
	{
		if(fbCompleteCallback!=null)
		{
			fbCompleteCallback();
		}
	}

	private static void OnHideUnity(bool isGameShown) { }

	/// <summary>
	/// Returns the token set by FBToken when one exists, otherwise the SDK's current access token.
	/// </summary>
	public static string Token
	{
		get{
			if(token == null){
				return FB.AccessToken;
			}
			return token;
		}
		set{
			token = value;
		}
	}

	public delegate void Callback (string response);
	public delegate void PaymentCallback (string response,string receipt = null,GooglePurchaseTemplate purchaseInfo=null);
	public delegate void SuccessCallback();

	// callback in frontend
	static SuccessCallback loginSuccessCallback;
	static SuccessCallback fbCompleteCallback;	
	static SuccessCallback fbApiCompleteCallback;	

	// callback in backend
	static FacebookDelegate apiCompleteCallback;
	static Callback otherCallback;
	/// <summary>
	/// Forwards Feed results to the callback saved by the most recent Feed call.
	/// </summary>
	private static void FeedCallback(FBResult response)
	{
		LogManager.Log("Feed Callback"+response);
		apiCompleteCallback(response);
	}

	static string token;

	#region FB.Login

	public static void CallFBLogin()
	{
		FB.Login(CommonConfig.APP_SCOPE, LoginCallback);
	}

	public static void CallFBLogin(SuccessCallback successCallback)
	{
		loginSuccessCallback	= successCallback;
		FB.Login(CommonConfig.APP_SCOPE, LoginCallback);
	}

	#endregion
	
	#region FB.AppRequest
	
	/// <summary>
	/// The callback gets the raw response text. Exceptions thrown while starting the request are
	/// logged and not rethrown.
	/// </summary>
	public static void AppRequest(string msg, Callback callback,string[] friend_list = null, string title = "Send Request")
	{

		try {

			FacebookDelegate dele  = delegate(FBResult response){
				callback(response.Text);
			};

			FB.AppRequest(msg,friend_list,null,null,null,string.Empty,title,dele);
		} catch (System.Exception e) {
			LogManager.Log(e);
			
		}
		
		
	}

	#endregion

	#region FB.Feed
	public static void Feed(string link, string linkName, string linkCaption,string linkDescription, string picture, FacebookDelegate callback)
    {

		apiCompleteCallback = callback;

		FB.Feed(
		        "", 			//toId
		        link,			//link
		        linkName,	//linkName
		        linkCaption,	//linkCaption
		        linkDescription, //linkDescription
		        picture,		//picture
		        string.Empty,	//mediaSource
                string.Empty,   // actionName
                string.Empty,  // actionLink
                string.Empty,  // reference
                null, 
				 FeedCallback);
	}
	#endregion

	public static void Score(string mode, int score)
	{
		var scoreData = new Dictionary<string, string>();
        scoreData["score"] = score.ToString();
	}
	
	public static void PostPhoto(WWWForm wwwForm, FacebookDelegate callback)
	{
		FB.API("me/photos", HttpMethod.POST, callback, wwwForm);
	}
	
	/// <summary>
	/// Posts an image to the staging endpoint and passes the raw response text to the callback when
	/// one is given.
	/// </summary>
	public static void StagingImage(WWWForm wwwForm, Callback callback)
	{
		FB.API("/me/staging_resources", HttpMethod.POST, delegate(FBResult result)
                         		                       			{
		    															LogManager.Log(result.Text);
		    															if(callback != null)
		    															{
		    																callback(result.Text);
		    															}
		                         		                        }, wwwForm);
	}
	
	/// <summary>
	/// Packs all fields into one JSON string under the single key "object". For example, title=X
	/// becomes object={"title":"X"}, which is posted to /me/objects/ plus objectName.
	/// </summary>
	public static void CreateObject(string objectName, Dictionary<string, string> objectData, Callback callback)
	{
		var dict = new JSONClass();

		foreach(string key in objectData.Keys)
		{
			dict[key] = objectData[key];
		}

		// A new dictionary is assigned instead of clearing the old one, so the caller's dictionary
		// is left as it was passed.
		objectData = new Dictionary<string, string>();

		objectData["object"] = dict.ToString();
		
		FB.API("/me/objects/" + objectName, HttpMethod.POST, delegate(FBResult result)
                         		                       {
		    																	LogManager.Log(result.Text);
																				if(callback != null)
																			   	{
																					callback(result.Text);
																				}
		                         		                       }, objectData);
	}
	
	public static void CreateStory(string action, Dictionary<string, string> objectData, FacebookDelegate callback)
	{
		FB.API("/me/" + action, HttpMethod.POST, callback, objectData);
	}

	/// <summary>
	/// Starts a canvas purchase of quantity units for the product at url. The callback gets only
	/// the response text, with receipt and purchase info left at their defaults.
	/// </summary>
	public static void FBPayment (string url,int quantity,string request_id,PaymentCallback callback) {
		int Quantity = quantity;
		
		FacebookDelegate dele =delegate(FBResult response){
			callback(response.Text);
		};
		
		FB.Canvas.Pay(url, "purchaseitem", Quantity, null, null, request_id, null, null, dele);
	}

	/// <summary>
	/// Parses and logs a JSON string; parse errors are logged, not thrown.
	/// </summary>
	public static void FBData(string json){
		try {
			JSONNode parsedData = JSON.Parse(json);
			LogManager.Log(parsedData);
		} catch (System.Exception e) {
			LogManager.LogException(e);
		}
	}
}
