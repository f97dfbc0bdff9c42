using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;

/// <summary>
/// Talks to the game server. Every request carries the player's credentials: the Facebook token
/// when logged in with Facebook, else the guest token and customer id. The reply is parsed as JSON
/// and handed to the callback, which gets null on a network or parse error. Callers run these as
/// coroutines; the callback runs on the frame after the request.
/// </summary>
public class ServerEngine
{
	public delegate void Callback(JSONNode data);

	/// <summary>
	/// For a logged-in player only: while logged out nothing is sent and the callback is not run.
	/// </summary>
	public static IEnumerator PostData(string url, WWWForm form, Callback callback, bool flag = false)
	{
		if (!PlayerInfo.IsLoggedIn)
		{
			LogManager.Log("Not logged in, not sent: " + url);
			yield break;
		}
		WWW www = Post(url, form);
		yield return www;
		Finish(www, callback);
	}

	/// <summary>
	/// Sent even when logged out (guest login, bundles, tutorials); credentials go along if any.
	/// </summary>
	public static IEnumerator ForcePostData(string url, WWWForm form, Callback callback, bool flag = false)
	{
		WWW www = Post(url, form);
		yield return www;
		Finish(www, callback);
	}

	/// <summary>
	/// Posts a JSON object whose values are JSON texts, inserted as given: callers quote their own
	/// strings. For a logged-in player only, like PostData.
	/// </summary>
	public static IEnumerator BytePostData(string url, Dictionary<string, string> data, Callback callback, bool flag = false)
	{
		if (!PlayerInfo.IsLoggedIn)
		{
			LogManager.Log("Not logged in, not sent: " + url);
			yield break;
		}
		Dictionary<string, string> values = new Dictionary<string, string>(data);
		foreach (KeyValuePair<string, string> credential in Credentials())
		{
			values[credential.Key] = "\"" + credential.Value + "\"";
		}
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in values)
		{
			pairs.Add("\"" + pair.Key + "\":" + pair.Value);
		}
		byte[] body = Encoding.UTF8.GetBytes("{" + string.Join(",", pairs.ToArray()) + "}");
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		WWW www = new WWW(url, body, headers);
		yield return www;
		Finish(www, callback);
	}

	/// <summary>
	/// A GET; the credentials, if any, are added to the query.
	/// </summary>
	public static IEnumerator GetData(string url, Callback callback, bool flag)
	{
		foreach (KeyValuePair<string, string> credential in Credentials())
		{
			url += (url.Contains("?") ? "&" : "?") + credential.Key + "=" + WWW.EscapeURL(credential.Value);
		}
		WWW www = new WWW(url);
		yield return www;
		Finish(www, callback);
	}

	static WWW Post(string url, WWWForm form)
	{
		foreach (KeyValuePair<string, string> credential in Credentials())
		{
			form.AddField(credential.Key, credential.Value);
		}
		return new WWW(url, form);
	}

	static Dictionary<string, string> Credentials()
	{
		Dictionary<string, string> credentials = new Dictionary<string, string>();
		if (FB.IsLoggedIn)
		{
			credentials["access_token"] = FBConnect.Token;
		}
		else if (GuestConnect.IsLoggedIn)
		{
			credentials["token"] = GuestConnect.Token;
			credentials["customer_id"] = GuestConnect.CustomerId.ToString();
		}
		return credentials;
	}

	static void Finish(WWW www, Callback callback)
	{
		JSONNode data = null;
		if (string.IsNullOrEmpty(www.error))
		{
			data = JSONEngine.ParseToJSONNode(www.text);
		}
		else
		{
			LogManager.Log("Request failed: " + www.url + " " + www.error);
		}
		if (callback != null)
		{
			callback(data);
		}
	}
}
