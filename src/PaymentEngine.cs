/*
 * Runs an in-app purchase in three linked steps. CreateOrder logs the purchase to Facebook app
 * events and posts the product model to the checkout route. The reply is parsed into an Order and
 * starts the store purchase through AndroidPaymentEngine, and the store result is then posted to
 * the order callback route. SetOrderData answers both server posts, and the nextCallback field
 * decides what it does afterwards: first onOrderCreated, then the caller's callback. After the
 * store reply the purchase is also reported to tracking and recorded in PlayerPrefs.
 */
using DeltaDNA;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class PaymentEngine : MonoBehaviour
{
	public delegate void Callback();

	private PaymentEngine.Callback otherCallback;

	/// <summary>
	/// The step SetOrderData runs after a reply. onProductBought switches it from onOrderCreated to
	/// otherCallback, so the second reply ends the flow.
	/// </summary>
	private PaymentEngine.Callback nextCallback;

	private Order order;

	private Product product;

	/// <summary>
	/// Always returns "android"; it is sent as the order source.
	/// </summary>
	public static string StoreName
	{
		get
		{
			string result = string.Empty;
			result = "android";
			return result;
		}
	}

	public void CreateOrder(Product product, PaymentEngine.Callback callback)
	{
		this.otherCallback = callback;
		this.nextCallback = new PaymentEngine.Callback(this.onOrderCreated);
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["item_name"] = product.name;
		FB.AppEvents.LogPurchase(product.price, "USD", parameters);
		this.product = product;
		WWWForm form = new WWWForm();
		form.AddField("model", this.product.model);
		string url = CommonConfig.API_URL + "route=game/order/checkout";
		base.StartCoroutine(ServerEngine.PostData(url, form, new ServerEngine.Callback(this.SetOrderData), false));
	}

	/// <summary>
	/// Shared handler for both server posts. A missing order node keeps any earlier Order, and when
	/// no next step is set the loading indicator is hidden instead.
	/// </summary>
	private void SetOrderData(JSONNode data)
	{
		JSONNode orderNode = data["order"];
		if (orderNode != null)
		{
			this.order = new Order(orderNode["order_id"].AsInt, orderNode["request_id"].Value);
		}
		if (this.nextCallback != null)
		{
			this.nextCallback();
		}
		else
		{
			LoadingManager.HideLoading();
		}
	}

	/// <summary>
	/// Starts the store purchase with the product id; the store's result arrives in
	/// onProductBought.
	/// </summary>
	private void onOrderCreated()
	{
		AndroidPaymentEngine.buyItem(this.product.productId.ToString(), new AndroidPaymentEngine.Callback(this.onProductBought));
	}

	/// <summary>
	/// request_id and source are wrapped in double quotes and the transaction is sent as given; the
	/// reply then goes through SetOrderData, which now calls the caller's callback. The tracking
	/// below runs as soon as the post starts and does not wait for the reply.
	/// </summary>
	private void onProductBought(string transaction, string receipt = null, GooglePurchaseTemplate purchaseInfo = null)
	{
		Dictionary<string, string> postData = new Dictionary<string, string>();
		postData.Add("request_id", "\"" + this.order.request_id + "\"");
		postData.Add("source", "\"" + PaymentEngine.StoreName + "\"");
		postData.Add("data", transaction);
		this.nextCallback = this.otherCallback;
		string url = CommonConfig.API_URL + "route=game/order/callback";
		base.StartCoroutine(ServerEngine.BytePostData(url, postData, new ServerEngine.Callback(this.SetOrderData), false));
		string transactionServer = string.Empty;
		string transactionReceipt = string.Empty;
		string transactorId = string.Empty;
		// Only Google purchase details fill the transaction fields; otherwise they stay empty
		// strings.
		if (purchaseInfo != null)
		{
			Singleton<TrackController>.instance.RegisterInAppPurchase(null, null, purchaseInfo);
			transactionServer = "GOOGLE";
			transactionReceipt = purchaseInfo.SKU;
			transactorId = purchaseInfo.orderId;
		}
		// The DeltaDNA transaction event needs a receipt or purchase details. The user level stays
		// 0 when LevelInfo has no level key.
		if (Config.DELTA_DNA_EVENT && (receipt != null || purchaseInfo != null))
		{
			int userLevel = 0;
			if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
			{
				userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
			}
			// The cast to int drops the fraction of the price, so a price of 4.99 is reported as 4
			// USD.
			EventBuilder eventBuilder = new EventBuilder().AddParam("missionName", StageEngine.currentStage.ToString()).AddParam("userLevel", userLevel).AddParam("transactionServer", transactionServer).AddParam("transactionReceipt", transactionReceipt).AddParam("transactionType", "REAL_MONEY_TRADE").AddParam("productsSpent", new ProductBuilder().AddRealCurrency("USD", (int)this.product.price)).AddParam("productsReceived", new ProductBuilder().AddVirtualCurrency(this.product.model, "PREMIUM", 1)).AddParam("transactorID", transactorId).AddParam("productID", this.product.productId).AddParam("transactionName", "IAP_PURCHASE").AddParam("productOrigin", ItemEngine.ProductOrigin.STORE.ToString()).AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem["gem"]).AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount);
			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("transaction", eventBuilder);
		}
		// Written on every store callback that reaches this method.
		PlayerPrefs.SetInt("ADS_ALREADY_BOUGHT", 1);
		PlayerPrefs.Save();
		if (TrackController.IS_FUSEBOX_START_SESSION)
		{
			// Each flag is set only once, so the first purchase sends the First events, the second
			// sends the Second events and later purchases send neither.
			if (!PlayerPrefs.HasKey("First IAP purchased"))
			{
				Singleton<TrackController>.instance.sendEvent("First IAP purchased", "IAP name", this.product.name, "Highest level", StageEngine.currentStage);
				Singleton<TrackController>.instance.sendEvent("First IAP purchased", "IAP name", this.product.name, "Sessions", Singleton<TrackController>.instance.getSessionCount());
				PlayerPrefs.SetInt("First IAP purchased", 1);
			}
			else if (!PlayerPrefs.HasKey("Second IAP purchased") && PlayerPrefs.HasKey("First IAP purchased"))
			{
				Singleton<TrackController>.instance.sendEvent("Second IAP purchased", "IAP name", this.product.name, "Highest level", StageEngine.currentStage);
				Singleton<TrackController>.instance.sendEvent("Second IAP purchased", "IAP name", this.product.name, "Sessions", Singleton<TrackController>.instance.getSessionCount());
				PlayerPrefs.SetInt("Second IAP purchased", 1);
			}
		}
	}
}
