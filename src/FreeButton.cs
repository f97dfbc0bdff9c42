/*
 * Drives the claim button on a fruit detail dialog. Start reads the parent dialog's fruit and
 * decides whether the button can be pressed. A click asks FruitListEngine for the reward, which
 * calls back into ShowRewardGemPopup. That method sends tracking events, opens one gem popup per
 * reward and then either ends the claim-gem tutorial or raises createList to rebuild the list. It
 * then refreshes the player's items and removes the detail dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeButton : MonoBehaviour {

    private dfButton _button;
    public dfSlicedSprite badgeBG;
    public GameObject FruitList;
    public GameObject dialog;
    public delegate void CreateListHandler();

    public static List<CreateListHandler> delegates = new List<CreateListHandler>();
    public static event CreateListHandler createList;

    Fruit fruit;

    public void Start() {

        _button = GetComponent<dfButton>();

        fruit = transform.parent.GetComponent<FruitDetailDialog>().fruit;
        // Claimable only when the fruit is unlocked, its reward is not yet taken and its number is
        // at least FRUIT_GET_GEM_MORE_NUMBER. With a threshold of 10, number "12" enables the
        // button and "7" disables it. int.Parse throws if number is not numeric.
        if (fruit.hasUnlock && !fruit.getReward && CommonConfig.FRUIT_GET_GEM_MORE_NUMBER <= int.Parse(fruit.number)) {
            _button.IsInteractive = true;
            badgeBG.Show();
            _button.BackgroundSprite = "bt-free";

        } else {
            _button.IsInteractive = false;
            badgeBG.Hide();
            _button.BackgroundSprite = "bt-no-free";

        }

    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        // retrieveFruitReward receives ShowRewardGemPopup as its completion callback, so the rest
        // of the claim flow runs only when that engine answers.
        Singleton<FruitListEngine>.instance.retrieveFruitReward(fruit.achievement_id, ShowRewardGemPopup);
    }

    /// <summary>
    /// Callback for the item refresh: it hides the loading overlay and, if the item popup is open,
    /// reinitialises its ItemDialog so the new items appear.
    /// </summary>
    void showMyItem(Dictionary<string, int> itemList) {
        LoadingManager.HideLoading();
        if (PopupItem.instance != null) {
            PopupItem.instance.GetComponentInChildren<ItemDialog>().initItemDialog();
        }
    }

    public void ShowRewardGemPopup(List<Reward> itemRewardList) {

        if (TrackController.IS_FUSEBOX_START_SESSION) {
            // The "Claim Unlock Fruit"+number key makes this event go out once per fruit number,
            // and only if an "Unlock Fruit"+number count was stored earlier; that stored count is
            // sent as the games-played value.
            if (!PlayerPrefs.HasKey("Claim Unlock Fruit" + fruit.number) && PlayerPrefs.HasKey("Unlock Fruit" + fruit.number)) {
                Singleton<TrackController>.instance.sendEvent("Fruit List reward", "Fruit Value", fruit.number, "Games played", PlayerPrefs.GetInt("Unlock Fruit" + fruit.number));
                PlayerPrefs.SetInt("Claim Unlock Fruit" + fruit.number, 1);
                PlayerPrefs.Save();
            }
            if (PlayerPrefs.HasKey("First IAP purchased")) {
                Singleton<TrackController>.instance.sendEvent("Fruit List reward", "Fruit Value", fruit.number, "IAP", PlayerPrefs.HasKey("Second IAP purchased") ? 1 : 0);
            }
        }

        // Each element is cast to ItemReward, so any other Reward subtype in the list throws an
        // InvalidCastException here.
        foreach (ItemReward reward in itemRewardList) {
            GameObject popup = Instantiate(BundleManager.LoadPrefab("Popup_GemReward_Prefab", "CommonPopup")) as GameObject;
            ContainerRewardEvents container = popup.GetComponentInChildren<ContainerRewardEvents>();
            container.setReward(reward.object_name, int.Parse(reward.object_value), 2, fruit.title);

            if (Config.DELTA_DNA_EVENT) {
                int level = 0;
                if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
                    level = Singleton<PlayerInfo>.instance.LevelInfo["level"];
                }
                // The reported gem amount comes from fruit.gem, not from the reward's own
                // object_value. userLevel falls back to 0 when LevelInfo has no "level" entry.
                DeltaDNA.EventBuilder itemCollectedEvent = new DeltaDNA.EventBuilder()
                                                    .AddParam("userLevel", level)
                                                    .AddParam("clientVersion", BundleVersionBindings.BundleVersion)
                                                    .AddParam("reward", new DeltaDNA.EventBuilder()
                                                            .AddParam("rewardProducts", new DeltaDNA.ProductBuilder().AddVirtualCurrency("GEMS", "GEMS", int.Parse(fruit.gem)))
                                                            .AddParam("rewardName", "FRUIT_REWARD")
                                                    );
                Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("itemCollected", itemCollectedEvent);
            }
        }

        // In the claim-gem tutorial the fruit list popup is destroyed instead of rebuilt, and the
        // tutorial flags are cleared. Otherwise the createList subscribers rebuild the list.
        if (PlayerPrefs.GetInt("TUTORIAL_CLAIM_GEM") == 1) {
            Tutorial_ETC_Sagamap.tutorialFruitListType = 0;
            Destroy(GameObject.FindGameObjectWithTag("PopupFruitList").gameObject);
            PlayerPrefs.SetInt("TUTORIAL_CLAIM_GEM", 0);
            PlayerPrefs.SetInt("GET_CLAIM_GEM", 1);
            PlayerPrefs.Save();
        } else {
            createList();
        }
        // Refreshes the player's items so the claimed gems show up. Removing the detail dialog
        // comes last because this component lives under it.
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, showMyItem);
        transform.parent.GetComponent<FruitDetailDialog>().RemoveDialog();
    }

    void rewardCallback() {
        createList(); 
        Destroy(dialog);
    }
}
