// Stand-in for the Facebook SDK for Unity (FB, FBResult, FacebookDelegate, Facebook.HttpMethod): a sign-in
// stand-in. Login succeeds as a local test user (TestUserId, TestAccessToken). Graph calls (FB.API) go to the
// game-server stand-in: POST GAME_API_URL + "route=graph&path=" + escaped query, with the form fields and
// access_token; its reply text becomes FBResult.Text (Error set when the request fails, as offline).
// Dialogs (AppRequest, Feed) answer as if the player sent them; app events are kept in FB.AppEvents.Logged.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Text { get; private set; }
	public string Error { get; private set; }
	public override string ToString() { return Error ?? Text; }
}

public static class FB
{
	public const string TestUserId = "100000000000001";
	public const string TestAccessToken = "local-test-token-100000000000001";
	static int dialogCount;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get { return IsLoggedIn ? TestUserId : ""; } }
	public static string AccessToken { get { return IsLoggedIn ? TestAccessToken : ""; } }

	public static void Init(Facebook.InitDelegate onInitComplete, Facebook.HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		IsLoggedIn = true;
		Reply(callback, "{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\",\"access_token\":\"" + AccessToken + "\"}");
	}

	public static void Logout() { IsLoggedIn = false; }

	public static void ActivateApp() { AppEvents.Logged.Add(new KeyValuePair<string, Dictionary<string, object>>("fb_mobile_activate_app", null)); }

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		WWWForm form = new WWWForm();
		if (formData != null) foreach (KeyValuePair<string, string> f in formData) form.AddField(f.Key, f.Value);
		API(query, method, callback, form);
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData)
	{
		WWWForm form = formData ?? new WWWForm();
		form.AddField("access_token", AccessToken);
		form.AddField("method", method.ToString());
		string url = Environment.GetEnvironmentVariable("GAME_API_URL") + "route=graph&path=" + Uri.EscapeDataString(query);
		WWW www = new WWW(url, form);
		if (callback != null) callback(string.IsNullOrEmpty(www.error) ? new FBResult(www.text) : new FBResult(www.text ?? "", www.error));
	}

	/// <summary>The request dialog as if the player sent it to the given friends.</summary>
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		SimpleJSON.JSONClass reply = new SimpleJSON.JSONClass();
		reply["request"] = (++dialogCount).ToString();
		SimpleJSON.JSONArray ids = new SimpleJSON.JSONArray();
		if (to != null) foreach (string id in to) ids.Add(id);
		reply["to"] = ids;
		Reply(callback, reply.ToString());
	}

	/// <summary>The feed dialog as if the player posted it.</summary>
	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Reply(callback, "{\"id\":\"" + TestUserId + "_" + (++dialogCount) + "\"}");
	}

	static void Reply(FacebookDelegate callback, string text)
	{
		if (callback != null) callback(new FBResult(text));
	}

	public static class AppEvents
	{
		/// <summary>Every app event logged, with its parameters.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Logged = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Logged.Add(new KeyValuePair<string, Dictionary<string, object>>(logEvent, parameters));
		}

		public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
		{
			Dictionary<string, object> p = new Dictionary<string, object>(parameters ?? new Dictionary<string, object>());
			p["_valueToSum"] = logPurchase;
			p["fb_currency"] = currency;
			Logged.Add(new KeyValuePair<string, Dictionary<string, object>>("fb_mobile_purchase", p));
		}
	}

	public static class Canvas
	{
		/// <summary>Canvas payments only exist on the web: the purchase fails, nothing is paid.</summary>
		public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate callback = null)
		{
			if (callback != null) callback(new FBResult("", "Canvas payments are not available on this platform"));
		}
	}
}
