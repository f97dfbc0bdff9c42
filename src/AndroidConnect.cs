/*
 * Registers product identifiers with the Android in-app purchase manager, then loads the store.
 * init adds three game product IDs and four test IDs and only then calls loadStore.
 * AndroidPaymentEngine.init calls it after attaching its event listeners.
 */
using UnityEngine;

public class AndroidConnect {
	/// <summary>
	/// Reserved Google Play test product IDs that return a fixed outcome: purchased, canceled,
	/// refunded or item unavailable.
	/// </summary>
	public const string ANDROID_TEST_PURCHASED		="android.test.purchased";
	public const string ANDROID_TEST_CANCELED		="android.test.canceled";
	public const string ANDROID_TEST_REFUNDED		="android.test.refunded";
	public const string ANDROID_TEST_ITEM_UNAVALIABLE 	="android.test.item_unavailable";
	
	public const string ANDROID_TEST_ITEM_MANAGED_1 = "item.revive.test";
	public const string ANDROID_TEST_ITEM_MANAGED_2 = "item.rank.country";
	public const string ANDROID_TEST_ITEM_MANAGED_3 = "com.obtevel.fusiontwo.product.gem_20";

	public static void init () {
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_ITEM_MANAGED_1);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_ITEM_MANAGED_2);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_ITEM_MANAGED_3);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_PURCHASED);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_CANCELED);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_REFUNDED);
		Singletone<AndroidInAppPurchaseManager>.instance.addProduct(ANDROID_TEST_ITEM_UNAVALIABLE);

		Singletone<AndroidInAppPurchaseManager>.instance.loadStore("YOUR_GOOGLE_PLAY_LICENSE_KEY");
	}
}
