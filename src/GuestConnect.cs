/*
 * Keeps a guest login session. Awake loads the saved token and customer id from PlayerPrefs, and
 * Login posts them to the guest-login route. LoginCallback stores what the server returns, marks
 * the session logged in, starts the initial data fetch and reports success or failure to the
 * caller. ClearGuest deletes both saved keys and the player's level info.
 */
using UnityEngine;
using SimpleJSON;


/// <summary>
/// Guest session state is static, so every instance shares one token and customer id, restored from
/// PlayerPrefs in Awake.
/// </summary>
public class GuestConnect : Singleton<GuestConnect> {

	public delegate void Callback(bool success);
	/// <summary>
	/// Holds only the callback of the most recent Login, so a second Login made before the first
	/// reply arrives replaces the first caller's callback.
	/// </summary>
	Callback callback;

	public static string token_key = "token";
	public static string customer_id_key = "customer_id";

	static string token;
	static int customer_id;
	static bool isLoggedIn = false;
	static bool clearGuest = false;

	void Awake()
	{		
		// When the flag is set, the saved keys are deleted before they are read, so the reads
		// below fall back to an empty token and customer id 0.
		if (clearGuest)
		{
			ClearGuest ();
		}

		if(PlayerPrefs.HasKey(token_key))
		{
			token = PlayerPrefs.GetString (token_key);
		}
		else
		{
			token = string.Empty;
		}
		if(PlayerPrefs.HasKey(customer_id_key))
		{
			customer_id = PlayerPrefs.GetInt (customer_id_key);

		}
		else
		{
			customer_id = 0;
		}
	}

	public static bool IsLoggedIn 
	{
		get 
		{
			return isLoggedIn;
		}
	}

	public static string Token 
	{
		get 
		{
			return token;
		}
	}

	public static int CustomerId 
	{
		get 
		{
			return customer_id;
		}
	}

	public static void ClearGuest()
	{
		PlayerPrefs.DeleteKey (token_key);
		PlayerPrefs.DeleteKey (customer_id_key);
		// Only the saved keys and level info are cleared here; the static token and customer_id
		// keep their values until the next Awake or login reply.
		Singleton<PlayerInfo>.instance.ClearLevelInfo ();
	}

	public void Login(Callback callback)
	{
		this.callback = callback;
		WWWForm wwwf = new WWWForm ();
		wwwf.AddField ("customer_id", customer_id);
		// A first-time guest sends customer id 0 and no token field; the reply then supplies both.
		if (!string.IsNullOrEmpty(token))
		{
			wwwf.AddField ("token", token);
		}
		string url = CommonConfig.API_URL + "route=game/app/guestLogin";
		StartCoroutine (ServerEngine.ForcePostData (url, wwwf, LoginCallback));
	}

	void LoginCallback(JSONNode data)
	{
		// A reply without a "results" object counts as failure: the stored token and id stay as
		// they were and isLoggedIn is not set.
		JSONClass jsonObject = data ["results"].AsObject;
		if (jsonObject != null) 
		{			
			token = jsonObject ["token"].Value;
			PlayerPrefs.SetString (token_key, token);
			customer_id = jsonObject["customer_id"].AsInt;
			PlayerInfo.player.customerId = customer_id;
			PlayerPrefs.SetInt (customer_id_key, customer_id);

			isLoggedIn = true;

			// The initial data fetch is started before the caller's callback runs.
			InitBase.retrieveInitialData ();

			if (callback != null)
			{
				callback (true);
			}
		} 
		else 
		{
			if (callback != null)
			{
				callback (false);
			}
		}
	}
}
