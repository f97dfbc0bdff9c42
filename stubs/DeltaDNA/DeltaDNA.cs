// Stand-in for the deltaDNA analytics SDK (namespace DeltaDNA): takes the calls and keeps the recorded events
// in SDK.Events (name and parameters) for tests to read. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
	public class SDK
	{
		public const string AUTO_GENERATED_USER_ID = null;
		static SDK instance;
		public static SDK Instance { get { return instance ?? (instance = new SDK()); } }

		/// <summary>Every event recorded after StartSDK, in order.</summary>
		public static readonly List<KeyValuePair<string, EventBuilder>> Events = new List<KeyValuePair<string, EventBuilder>>();

		public class SDKSettings { public bool DebugMode; }
		public readonly SDKSettings Settings = new SDKSettings();
		public string ClientVersion;
		public string UserID { get; private set; }
		public bool IsInitialised { get; private set; }

		/// <summary>Starts the session; an automatic user id is made once and kept in PlayerPrefs.</summary>
		public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
		{
			if (userID == AUTO_GENERATED_USER_ID)
			{
				if (!PlayerPrefs.HasKey("DDSDK_USER_ID")) PlayerPrefs.SetString("DDSDK_USER_ID", Guid.NewGuid().ToString());
				userID = PlayerPrefs.GetString("DDSDK_USER_ID");
			}
			UserID = userID;
			IsInitialised = true;
		}

		public void RecordEvent(string eventName, EventBuilder eventParams)
		{
			Events.Add(new KeyValuePair<string, EventBuilder>(eventName, eventParams ?? new EventBuilder()));
		}

		/// <summary>No engage campaign runs here: the callback gets an empty response.</summary>
		public void RequestEngagement(string decisionPoint, Dictionary<string, object> engageParams, Action<Dictionary<string, object>> callback)
		{
			if (callback != null) callback(new Dictionary<string, object>());
		}
	}

	public class EventBuilder
	{
		public readonly Dictionary<string, object> Params = new Dictionary<string, object>();
		public EventBuilder AddParam(string key, object value) { Params[key] = value; return this; }
	}

	public class ProductBuilder
	{
		public readonly List<Dictionary<string, object>> Products = new List<Dictionary<string, object>>();

		public ProductBuilder AddRealCurrency(string currencyType, int currencyAmount)
		{
			return Add("realCurrency", "realCurrencyType", currencyType, "realCurrencyAmount", currencyAmount, null);
		}
		public ProductBuilder AddVirtualCurrency(string currencyName, string currencyType, int currencyAmount)
		{
			return Add("virtualCurrency", "virtualCurrencyName", currencyName, "virtualCurrencyAmount", currencyAmount, currencyType);
		}
		public ProductBuilder AddItem(string itemName, string itemType, int itemAmount)
		{
			return Add("item", "itemName", itemName, "itemAmount", itemAmount, itemType);
		}

		ProductBuilder Add(string kind, string nameKey, string name, string amountKey, int amount, string type)
		{
			Dictionary<string, object> p = new Dictionary<string, object>();
			p["kind"] = kind;
			p[nameKey] = name;
			p[amountKey] = amount;
			if (type != null) p["type"] = type;
			Products.Add(p);
			return this;
		}
	}
}
