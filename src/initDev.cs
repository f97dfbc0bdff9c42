/*
 * Startup object. In test mode it points the API and Apple payment URLs at their development
 * values, then initializes the Facebook SDK. When that completes it activates the optional objects
 * and requests items, gem conversion, profile, products, fruit list and messages.
 */
using UnityEngine;

public class initDev : MonoBehaviour
{
    public GameObject[] optional;

    private void CallFBInit()
    {
        FB.Init(OnInitComplete, OnHideUnity, null);
    }

    private void OnInitComplete()
    {
        loadOptional(true);
        initStoreProduct();
    }

    private void OnHideUnity(bool isGameShown)
    {
    }

    void Start()
    {
        if (Config.TEST_MODE)
        {
            // Config.API_DEV_URL wins when it is non-null and non-empty; otherwise CommonConfig's
            // development URL is used.
            CommonConfig.API_URL = Config.API_DEV_URL != null && Config.API_DEV_URL != "" ? Config.API_DEV_URL : CommonConfig.API_DEV_URL;
            CommonConfig.APPLE_PAYMENT_URL = CommonConfig.APPLE_PAYMENT_DEV_URL;
        }
        CallFBInit();

    }
    private void initStoreProduct()
    {
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, null);
        Singleton<ItemEngine>.instance.retrieveItemConversion("gem", null);
        retrieveInitialData();
        
    }
    /// <summary>
    /// Public and static, so it can be called without an instance of this component.
    /// </summary>
    public static void retrieveInitialData()
    {
        FacebookProfile.retrieveProfile();
        ProductEngine.instance.RetrieveProducts();
        Singleton<FruitListEngine>.instance.retrieveFruitList(null);
        Singleton<MessageEngine>.instance.retrieveMessages(null);
    }

    private void loadOptional(bool status)
    {
        // A null array is skipped; otherwise each entry is set active once the SDK has
        // initialized.
        if (optional != null)
        {
            foreach (GameObject gb in optional)
            {
                gb.SetActive(status);
            }
        }

    }
}
