/*
 * Wraps the in-app purchase manager in static calls. init subscribes the handlers once, guarded by
 * _isInited. buyItem stores a single pending callback and starts the purchase. A bought product
 * triggers verification against APPLE_PAYMENT_URL. A verification status equal to
 * APPLE_VERIFY_CODE repeats the check against the dev URL. Any other status hands the response
 * JSON and receipt to the stored callback. Failed transactions and restores show a message and
 * hide the loading overlay.
 */
using UnityEngine;

public class iOSPaymentEngine {

    public delegate void Callback(string transaction_info, string receipt = null);
    static Callback otherCallback;

    static bool _isInited;

    public static void init() {
        if (!_isInited) {
            // Registering twice would run each handler twice per event, which the _isInited flag
            // prevents.
            InAppPurchaseManager.instance.addEventListener("product_bought", onProductBought);          
            InAppPurchaseManager.instance.addEventListener("store_kit_initialized", onStoreInit);
            InAppPurchaseManager.instance.addEventListener("transaction_failed", onTransactionFailed);
            InAppPurchaseManager.instance.addEventListener("restore_transaction_failed", onRestoreTransactionFailed);
            InAppPurchaseManager.instance.addEventListener("verification_responce", onVerificationResponce);
            _isInited = true;
        }
    }

    public static bool isInited {
        get {
            return _isInited;
        }
    }

    public static void addProduct(string productId) {
        InAppPurchaseManager.instance.addProductId(productId);
    }

    public static void buyItem(string productId, Callback callback) {
        // Only one callback is kept, so starting a second purchase before the first finishes
        // replaces the first caller's callback.
        otherCallback = callback;
        InAppPurchaseManager.instance.buyProduct(productId);
    }

    static void onProductBought(CEvent e) {
        InAppPurchaseManager.instance.verifyLastPurchase(CommonConfig.APPLE_PAYMENT_URL); // verifying IAP purchase
    }

    static void onStoreInit(CEvent e) {
        LogManager.Log("fuse on store init");
        // Once the store is ready, TrackController registers its in-app purchase list.
        Singleton<TrackController>.instance.RegisterInAppPurchaseList();
    }

    static void onRestoreTransactionFailed() {
        IOSNative.showMessage("Fail", "Restore Failed");
        LoadingManager.HideLoading();
    }

    static void onTransactionFailed(CEvent e) {
        IOSStoreKitResponce responce = e.data as IOSStoreKitResponce;
        IOSNative.showMessage("Fail", responce.error);
        LoadingManager.HideLoading();
    }

    static void onVerificationResponce(CEvent e) {
        IOSStoreKitVerificationResponce responce = e.data as IOSStoreKitVerificationResponce;
        if (responce.status == CommonConfig.APPLE_VERIFY_CODE) {
            // Verification goes to the dev URL only when the production check returns
            // APPLE_VERIFY_CODE. The dev reply arrives here again and, with a different status,
            // reaches the callback.
            InAppPurchaseManager.instance.verifyLastPurchase(CommonConfig.APPLE_PAYMENT_DEV_URL); // verifying IAP purchase with dev servers
        } else {
            LogManager.Log("onVerificationResponce ORIJINAL JSON ON: received");
            LogManager.Log("onVerificationResponce receipt ON: received");
            otherCallback(responce.orijinalJSON, responce.receipt); // callback OG JSON and  receipt
        }
    }

}
