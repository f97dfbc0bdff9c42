/*
 * Drives the wheel's bonus button. While the wheel is idle, a click buys an X2 or X3 bonus item by
 * a real-money order, a gem conversion or a rewarded video, as spinType selects. While the wheel
 * spins, the same click asks it to stop. All three payment paths end in retrieveItem and
 * showMyItem, so the spin starts only once the bonus item is found in the inventory and then used.
 * The parent SpinWheelContainer sets spinType when it lays out its buttons, and both classes read
 * and write its bonus, canPlay, isStop and isPlaySpin.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine.Advertisements;

public class SpinButton : MonoBehaviour
{
    public dfLabel stopWheel;
    
    SpinWheelContainer wheelContainer;
    
    PaymentEngine payment = null;
    Product product = null;
    
    LanguageManager languageManager;

    public dfSlicedSprite tutorialHand;

    //0 money
    //1 gem
    //2 video
    public int spinType = 0;

    /// <summary>
    /// Item id chosen in OnClick and used by every later payment and use step; it stays empty until
    /// the first idle click.
    /// </summary>
    string itemBonus = "";
    
    public void Awake()
    {
        
        // Found in a parent, and OnClick and playSpin change its state directly.
        wheelContainer = GetComponentInParent<SpinWheelContainer>();
        
        payment = GetComponent<PaymentEngine>();
        
        languageManager = LanguageManager.Instance;
        
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
        
        // The language is switched first so that this lookup returns the stop text in the player's
        // language.
        stopWheel.Text = languageManager.GetTextValue("Stop_Popup_WheelofFutune");
        
    }

    private void playBonusWithVideo()
    {
        // If no ad is ready, the click does nothing and no loading indicator appears.
        if (Advertisement.isReady("defaultVideoAndPictureZone"))
        {
            // The count rises when the ad is shown, whether or not it is finished; setReadyToPlay
            // compares it with 2 to decide whether to offer video again.
            PlayerPrefs.SetInt("VIDEO_FOR_SPINWHEEL_COUNT_KEY", !PlayerPrefs.HasKey("VIDEO_FOR_SPINWHEEL_COUNT_KEY") ? 1 : PlayerPrefs.GetInt("VIDEO_FOR_SPINWHEEL_COUNT_KEY") + 1);
            PlayerPrefs.Save();

            string zoneId = "defaultVideoAndPictureZone";
            ShowOptions options = new ShowOptions();
            options.pause = true;
            // The item is granted only when the video was watched to the end.
            options.resultCallback = result =>
            {
                if (result != ShowResult.Finished)
                    return;
                LoadingManager.ShowLoading(false);

                Singleton<ItemEngine>.instance.addItem(itemBonus, 1, new ItemEngine.Callback(addItemComplete),
                    ItemEngine.ReceiveType.VIDEO.ToString(),
                    ItemEngine.TransactionName.WHEELOFFORTUNE_TICKETS.ToString(),
                    ItemEngine.ProductOrigin.WHEELFORTUNE.ToString());

            };
            Advertisement.Show(zoneId, options);
        }

    }

    private void addItemComplete(string itemName, int amount, string error = null)
    {
        // Any error is ignored here; showMyItem checks the fresh inventory instead.
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, new ItemEngine.CallbackComplete(showMyItem));
    }

    private void playBonusWithGem()
    {
        LoadingManager.ShowLoading(false);

        // ItemEngine performs the gem-for-item conversion; the balance check in OnClick only uses
        // locally known prices.
        Singleton<ItemEngine>.instance.convertItem("gem", itemBonus, new ItemEngine.Callback(onConvertComplete),
              ItemEngine.TransactionName.WHEELOFFORTUNE_TICKETS.ToString(),
              ItemEngine.ProductOrigin.WHEELFORTUNE.ToString());
    }

    private void onConvertComplete(string itemName, int amount, string error = null)
    {
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, new ItemEngine.CallbackComplete(showMyItem));
    }

    private void playBonusWithMoney()
    {

        LoadingManager.ShowLoading(false);
        if (Config.DELTA_DNA_EVENT && product != null)
        {

            int level = 0;
            // userLevel is sent as 0 when LevelInfo has no level entry.
            if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
            {
                level = Singleton<PlayerInfo>.instance.LevelInfo["level"];
            }

            DeltaDNA.EventBuilder viewedProductEvent = new DeltaDNA.EventBuilder()
          .AddParam("clientVersion", BundleVersionBindings.BundleVersion)
          .AddParam("userLevel", level)
          .AddParam("viewedProductName", product.name)
          .AddParam("viewedProductID", product.productId);
            Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("productViewed", viewedProductEvent);
        }

        // Without a product or a logged-in player, no order is made and the loading indicator is
        // hidden.
        if (product != null && PlayerInfo.IsLoggedIn)
            payment.CreateOrder(product, onOrderComplete);
        else
            LoadingManager.HideLoading();
    }
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {

        // canPlay is true only while the wheel is idle. SpinWheelContainer.useItem clears it when
        // a spin starts, so a click during a spin becomes the stop.
        if (wheelContainer.canPlay)
        {
            // bonus 0 and 1 map to the x2 item (the offer the wheel labels), bonus 2 to x3.
            if (wheelContainer.bonus <= 1)
            {
                wheelContainer.bonus = 1;
                itemBonus = "spin_bonus_2";
                product = ProductEngine.getProduct("spin_bonus_2");
            }
            else if (wheelContainer.bonus == 2)
            {
                itemBonus = "spin_bonus_3";
                product = ProductEngine.getProduct("spin_bonus_3");
            }

            // Any other bonus value keeps the itemBonus and product from the previous click.
            if (spinType == 2)
            {
                playBonusWithVideo();
            }
            else if (spinType == 1)
            {
                // A missing price counts as 0. Since price > 0 is also required, an unpriced item
                // always shows the gem error popup.
                int price = (Singleton<PlayerInfo>.instance.ItemPrice.ContainsKey(itemBonus)) ? Singleton<PlayerInfo>.instance.ItemPrice[itemBonus] : 0;
                if (Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey("gem") && Singleton<PlayerInfo>.instance.PlayerItem["gem"] >= price && price > 0)
                {
                    playBonusWithGem();
                }
                else
                {
                    Instantiate(BundleManager.LoadPrefab("Popup_GemError_Prefab", "CommonPopup"));
                }

            }
            else
            {
                playBonusWithMoney();
            }

        }
        else
        {
            // Clearing isPlaySpin and setting isStop lets SpinWheelContainer.Update begin the
            // landing once the wheel reaches the reward sector.
            wheelContainer.isPlaySpin = false;
            wheelContainer.canPlay = false;
            wheelContainer.isStop = true;
            tutorialHand.gameObject.SetActive(false);

            wheelContainer.spinButtonBonus.Hide();

        }

    }

    void playSpin()
    {
        // Worked path: a click with bonus 0 sets it to 1, so after the purchase this raises it to
        // 2 and the container starts an X2 spin without using a ticket. Starting from bonus 2
        // gives an X3 spin.
        wheelContainer.bonus++;
        wheelContainer.playSpin();
        // Past 3, the cycle restarts at bonus 1 and playTime goes back to 1.
        if(wheelContainer.bonus > 3) 
        {
            wheelContainer.bonus = 1;
            wheelContainer.playTime = 1;
        }

    }

    private void onOrderComplete()
    {
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, new ItemEngine.CallbackComplete(showMyItem));
    }

    /// <summary>
    /// A list without itemBonus counts as none held.
    /// </summary>
    private void showMyItem(Dictionary<string, int> itemList)
    {
        if (itemList.ContainsKey(itemBonus) && itemList[itemBonus] > 0)
        {
            useBonus();
        }
        else
        {
            LoadingManager.HideLoading();
        }

    }


    private void useBonus()
    {
        Singleton<ItemEngine>.instance.useItem(itemBonus, new ItemEngine.Callback(useItem));
    }


    private void useItem(string itemName, int amount, string error = null)
    {
        
        LoadingManager.HideLoading();
        // A failed use leaves the wheel idle; only the loading indicator is removed.
        if (string.IsNullOrEmpty(error))
            playSpin();
        
    }
    
    
    
}
