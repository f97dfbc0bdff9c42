/*
 * Wraps Google Play purchases in static calls and event handlers. init attaches purchase, consume
 * and billing-setup listeners once, then registers products. buyItem stores the caller's callback
 * and SKU and starts the purchase. A successful purchase is turned into a small JSON transaction
 * record, passed to the stored callback, and then consumed so it can be bought again. When billing
 * setup succeeds, product details are requested, and the retrieve listener removes itself after
 * one reply.
 */
using UnityEngine;
using SimpleJSON;

public class AndroidPaymentEngine {

	public delegate void Callback(string transaction_info,string receipt = null,GooglePurchaseTemplate purchaseInfo=null);
	private static bool _isInited=false;
	private static Callback otherCallback;

	public static void init(){
		// Guard so the listeners are not attached twice when init is called again.
		if(!_isInited){
			Singletone<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnProductPurchased);
			Singletone<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed", OnProductConsumed);
			Singletone<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
			AndroidConnect.init();
			_isInited = true;
		}
	}

	public static bool isInited
	{
		get{
			return _isInited;
		}
	}
	
	private static string _SKU = string.Empty;
	
	public static void buyItem(string SKU,Callback callback) {
		// The callback and SKU live in static fields, so only the most recent buyItem is
		// remembered when the purchase event arrives.
		otherCallback = callback;
		Singletone<AndroidInAppPurchaseManager>.instance.purchase(SKU);
		// ShowMessage reads this SKU to consume the item when the response code is 7.
		_SKU = SKU;

	}
	public static void consume(string SKU) {
		Singletone<AndroidInAppPurchaseManager>.instance.consume(SKU);	
	}
	
	//--------------------------------------
	// EVENTS
	//--------------------------------------
	
	
	private static void OnProductPurchased(CEvent e) {
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		}else{
			LoadingManager.HideLoading();
		}
		
		ShowMessage(result);
		
	}
	
	private static void ShowMessage(BillingResult result) {
		// In Google Play Billing, response 7 means the item is already owned. Consuming the last
		// requested SKU frees it, while the player sees a generic retry message.
		if(result.response ==7){
			AndroidMessage.Create("Notice","Something went wrong. Please wait for a while and try again later.");
			Singletone<AndroidInAppPurchaseManager>.instance.consume(_SKU);
		}
	}
	
	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// Builds a query string of the form orderId=...&purchaseState=..., converts it to a JSON
		// node and serializes it. The callback runs before consume is requested.
		string transaction_info =  JSONEngine.URLParamsToJSONNode("orderId="+purchase.orderId+"&purchaseState="+purchase.state).ToString();
		otherCallback(transaction_info, null, purchase);

		Singletone<AndroidInAppPurchaseManager>.instance.consume(purchase.SKU);
		
	}
	
	private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
	}
	
	private static void OnProductConsumed(CEvent e) {
		BillingResult result = e.data as BillingResult;
		
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
		}
		
	}
	
	private static void OnBillingConnected(CEvent e) {
		BillingResult result = e.data as BillingResult;  
		// Unsubscribes itself first, so the setup handler runs only once.
		Singletone<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		
		
		if(result.isSuccess) {
			// The listener is added before the details request, so a reply raised during that
			// request still reaches it.
			Singletone<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
			Singletone<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
			
		}
		
	}
	
	private static void OnRetriveProductsFinised(CEvent e) {
		BillingResult result = e.data as BillingResult;
		Singletone<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinised);
		
		if(result.isSuccess) {
			UpdateStoreData();
		}
		
	}
	
	
	private static void UpdateStoreData() {

	}
}
