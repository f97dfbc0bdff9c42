// Stand-in for the native plug-in's store billing (Google Play: AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate; iOS StoreKit: InAppPurchaseManager and its responses). Billing answers unpaid:
// a purchase fails as not paid (and fails before loadStore has set billing up). Only a test's own
// AndroidInAppPurchaseManager.SetPaidForTest(true) makes it answer paid.
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchaseTemplate
{
	public string orderId;
	public string SKU;
	public string state;
}

public class BillingResult
{
	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}
	public readonly int response;
	public readonly string message;
	public readonly GooglePurchaseTemplate purchase;
	public bool isSuccess { get { return response == 0; } }
}

public class AndroidInAppPurchaseManager : Singletone<AndroidInAppPurchaseManager>
{
	static bool paid;
	static int orders;
	bool setUp;
	readonly List<string> products = new List<string>();
	readonly Dictionary<string, GooglePurchaseTemplate> owned = new Dictionary<string, GooglePurchaseTemplate>();

	/// <summary>For tests only: makes purchases answer paid (true) or unpaid (false, the default).</summary>
	public static void SetPaidForTest(bool isPaid) { paid = isPaid; }

	public void addProduct(string SKU) { products.Add(SKU); }
	public void loadStore(string base64EncodedPublicKey) { setUp = true; dispatch("on_billing_setup_finished", new BillingResult(0, "Setup successful.")); }
	public void retrieveProducDetails() { dispatch("on_retrieve_produc_finished", new BillingResult(0, "Inventory refresh done.")); }

	public void purchase(string SKU)
	{
		BillingResult result = !setUp ? new BillingResult(3, "Billing is not set up.") : !paid ? new BillingResult(1, "Purchase not paid.") : null;
		if (result == null)
		{
			GooglePurchaseTemplate p = new GooglePurchaseTemplate { orderId = "GPA.local." + (++orders), SKU = SKU, state = "PURCHASED" };
			owned[SKU] = p;
			result = new BillingResult(0, "Purchase successful.", p);
		}
		EngineHost.Print("[billing] " + SKU + ": " + result.message);
		dispatch("on_product_purchased", result);
	}

	public void consume(string SKU)
	{
		GooglePurchaseTemplate p;
		if (owned.TryGetValue(SKU, out p))
		{
			owned.Remove(SKU);
			dispatch("on_product_consumed", new BillingResult(0, "Consume successful.", p));
		}
		else dispatch("on_product_consumed", new BillingResult(8, "Item not owned."));
	}
}

public class IOSStoreKitResponce
{
	public string productIdentifier;
	public string error;
}

public class IOSStoreKitVerificationResponce
{
	public int status;
	public string orijinalJSON;
	public string receipt;
}

public class InAppPurchaseManager : Singletone<InAppPurchaseManager>
{
	readonly List<string> products = new List<string>();

	public void addProductId(string productId) { products.Add(productId); }

	/// <summary>Billing answers unpaid: the transaction fails.</summary>
	public void buyProduct(string productId)
	{
		dispatch("transaction_failed", new IOSStoreKitResponce { productIdentifier = productId, error = "Payment not completed." });
	}

	/// <summary>Nothing is ever bought, so there is no purchase to verify.</summary>
	public void verifyLastPurchase(string verificationURL) { }
}
