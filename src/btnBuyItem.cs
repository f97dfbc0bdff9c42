/*
 * Handles the in-stage booster button named by buyItemName. A click plays a rewarded video,
 * converts gems into the item when the count is exactly 0, or uses the item directly. Each
 * successful path ends in ItemEngine.useItem, whose callback grants any free random item, updates
 * tracking counters in PlayerPrefs and destroys the whole popup; on failure it repaints the
 * button. updateButtonDisplay chooses the price or video panel and sets the isVideoRewardReady
 * flag that the next click reads.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class btnBuyItem : MonoBehaviour {
    private GiveFreeRandomItem giveFreeRandomItem;
    private Amount amount;
    private Price price;
    private dfSlicedSprite button;
    /// <summary>
    /// Set only by updateButtonDisplay. Together with a ready ad, it selects the video path in
    /// OnClick.
    /// </summary>
    private bool isVideoRewardReady;

    public string buyItemName;
    public bool useItemAfterBought;

    //Display set for Reward Panel
    public dfPanel playVideoPanel;
    public dfPanel pricePanel;
    public dfPanel norevesePanel;
    public GameObject magosteenCrying;

    void Awake() {
        useItemAfterBought = false;
        giveFreeRandomItem = GetComponent<GiveFreeRandomItem>();
        amount = GetComponentInChildren<Amount>();
        price = GetComponentInChildren<Price>();
        button = GetComponent<dfSlicedSprite>();
    }
    
    // Defines what happens when the button is clicked.
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        LoadingManager.ShowLoading(false);

        // The video path is checked first, so it wins even when the item is owned.
        if (isVideoRewardReady && Advertisement.isReady("rewardedVideoZone"))
        {
            string zoneId = "rewardedVideoZone";
            ShowOptions options = new ShowOptions();
            options.pause = true;

            // The reward is granted only for a video watched to the end.
            options.resultCallback = delegate (ShowResult result)
            {
                // addItemComplete ignores its error argument and uses the item either way.
                if (result == ShowResult.Finished)
                    Singleton<ItemEngine>.instance.addItem(buyItemName, 1, addItemComplete, ItemEngine.ReceiveType.VIDEO.ToString(), ItemEngine.TransactionName.CONTINUE.ToString(), ItemEngine.ProductOrigin.INMISSION.ToString());
                else
                    LoadingManager.HideLoading();
            };
            Advertisement.Show(zoneId, options);
        } else if (Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(buyItemName) && Singleton<PlayerInfo>.instance.PlayerItem [buyItemName] == 0) {
            // Count exactly 0: one item is converted from gems, and the useItem(string, int,
            // string) overload continues from there. A missing entry or a positive count skips
            // straight to use.
            Singleton<ItemEngine>.instance.convertItem("gem", buyItemName, useItem, ItemEngine.TransactionName.CONTINUE.ToString(), ItemEngine.ProductOrigin.INMISSION.ToString());
        }else {
            useItem ();
        }
    }

    private void addItemComplete(string itemName, int amount, string error = null)
    {
        useItem();
    }

    private void useItem() {
        Singleton<ItemEngine>.instance.useItem(buyItemName, useItemCallback);
    }

    /// <summary>
    /// Callback of convertItem: an empty error means the conversion worked, so the item is used.
    /// Any error shows the gem error popup and closes the loading overlay.
    /// </summary>
    private void useItem(string itemName, int amount, string error = null) {
        if (string.IsNullOrEmpty(error)) {
            useItem();
        }else {
            Instantiate(BundleManager.LoadPrefab("Popup_GemError_Prefab", "CommonPopup"));
            LoadingManager.HideLoading();
        }
    }

    private void useItemCallback(string itemName, int amount, string error = null) {
        if (string.IsNullOrEmpty(error)) {
            if (giveFreeRandomItem != null)
            {
                    giveFreeRandomItem.giveItem();
            }
            if (TrackController.IS_FUSEBOX_START_SESSION && StageEngine.stage != null) {
                TrackController tracker = Singleton<TrackController>.instance;
                int stage = StageEngine.stage.Value;
                string stageId = tracker.convertIDFormat(stage.ToString());

                // A per-stage counter that rises by one on each successful use while its "Check"
                // key is absent.
                string uniqueKey = "Stage finished uniqueRemove last moves used" + stage;
                if (!PlayerPrefs.HasKey("Check" + uniqueKey)) {
                    PlayerPrefs.SetInt(uniqueKey, !PlayerPrefs.HasKey(uniqueKey) ? 1 : PlayerPrefs.GetInt(uniqueKey) + 1);
                    PlayerPrefs.Save();
                }
                // A total across all stages. increaseCount starts a key at 1 and adds one on each
                // later call.
                increaseCount("Remove last movescount");
                tracker.sendEvent("Remove last moves", "Stage ID", stageId, "Total", PlayerPrefs.GetInt("Remove last movescount"));

                if (!PlayerPrefs.HasKey("first Boosters boughtStage bought first time" + buyItemName)) {
                    tracker.sendEvent("Boosters bought", "Name of the Booster", buyItemName, "Stage bought first time", stage);
                    PlayerPrefs.SetInt("first Boosters boughtStage bought first time" + buyItemName, 1);
                    PlayerPrefs.Save();
                }
                if (PlayerPrefs.HasKey("Boosters bought" + buyItemName + "Failed or not")) {
                    tracker.sendEvent("Boosters bought", "Name of the Booster", buyItemName, "Failed or not", 1f);
                }else {
                    tracker.sendEvent("Boosters bought", "Name of the Booster", buyItemName, "Failed or not", 0f);
                }

                // The bought and used counters are keyed by name plus stage ID, so a booster used
                // twice on one stage reports a Total of 2 for that stage.
                string boughtName = buyItemName + " bought";
                increaseCount(boughtName + stageId);
                tracker.sendEvent(boughtName, "Stage ID", stageId, "Total", PlayerPrefs.GetInt(boughtName + stageId));
                tracker.sendEvent(boughtName, "Stage ID", stageId, "Failed or not", PlayerPrefs.HasKey(boughtName + "Failed or not" + stage.ToString()) ? 1f : 0f);

                string usedName = buyItemName + " used";
                increaseCount(usedName + stageId);
                tracker.sendEvent(usedName, "Stage ID", stageId, "Total", PlayerPrefs.GetInt(usedName + stageId));
                tracker.sendEvent(usedName, "Stage ID", stageId, "Failed or not", PlayerPrefs.HasKey(usedName + "Failed or not" + stage.ToString()) ? 1f : 0f);
            }
            // Success closes the whole popup by destroying the root object above this button.
            Destroy(transform.root.gameObject);
        }else {
            // On failure, the button is repainted from the current count instead of closing.
            updateButtonDisplay();
        }
        LoadingManager.HideLoading();
    }

    private static void increaseCount(string key) {
        PlayerPrefs.SetInt(key, PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) + 1 : 1);
        PlayerPrefs.Save();
    }

    public void updateButtonDisplay() {
        updateButtonDisplay(string.Empty, 0);
    }

    /// <summary>
    /// The amount parameter shadows the Amount field, which is why the field is reached as
    /// this.amount. The incoming value is replaced by the owned count, or by 1 when the item has no
    /// entry, so a missing item reads as usable.
    /// </summary>
    private void updateButtonDisplay(string itemName, int amount, string error = null) {
        if (string.IsNullOrEmpty(buyItemName) == false) {
            amount = Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(buyItemName) ? Singleton<PlayerInfo>.instance.PlayerItem[buyItemName] : 1;
            if (price != null) {
                if (amount == 0) {
                    // The price falls back to 20 when ItemPrice has no entry.
                    price.setPrice(Singleton<PlayerInfo>.instance.ItemPrice.ContainsKey(buyItemName) ? Singleton<PlayerInfo>.instance.ItemPrice [buyItemName] : 20);
                }else {
                    price.setUse();
                }
            }
            if (this.amount != null) {
                this.amount.setAmount(amount);
                this.amount.setVisible(amount > 0);
            }

            // In saga mode, each refresh where loseReason holds 0 adds one to the shared revive
            // counter. Once the counter passes the target, the video panel replaces the price and
            // the counter restarts; with a target of 2, the third such refresh shows the video.
            if (GamePlay.mode == CommonConfig.SAGA_MODE)
            {
                //Condition for showing video reward
                if (Singleton<TrackController>.instance.loseReason == 0 && Singleton<TrackController>.instance.loseReason != null)
                {
                    CommonConfig.VIDEO_REWARD_FOR_REVIVE_COUNT++;
                }

                if (CommonConfig.VIDEO_REWARD_FOR_REVIVE_COUNT > CommonConfig.VIDEO_REWARD_FOR_REVIVE_TARGET && Singleton<TrackController>.instance.loseReason == 0 && Singleton<TrackController>.instance.loseReason != null)
                {
                    isVideoRewardReady = true;
                    playVideoPanel.Show();
                    pricePanel.Hide();

                    CommonConfig.VIDEO_REWARD_FOR_REVIVE_COUNT = 0;
                }
                else
                {
                    isVideoRewardReady = false;
                    playVideoPanel.Hide();
                    pricePanel.Show();
                }
            }
            
        }else if (button != null) {
            // With no item name, the button and magosteenCrying are hidden and norevesePanel is
            // shown.
            button.IsVisible = false;
            magosteenCrying.SetActive(false);
            norevesePanel.IsVisible = true;
        }
    }
}
