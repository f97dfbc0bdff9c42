/*
 * Drives the lucky draw from box pick to prize. Start finds the child panels and shows the pick
 * state. selectGiftId stores the drawn gift id, hides the tapped box, shows its prize and starts a
 * timed coroutine. That coroutine fades the boxes, reveals the other prizes and switches to the
 * congratulation state, which grants the item. giftId indexes the parallel CommonConfig lucky draw
 * image, name and label arrays, so it must be valid for all three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ContainerEvents : MonoBehaviour
{

    private float fadeBoxesDelay = 0.7f;
    private float showOtherItemsDelay = 0.5f;
    private float showPrizeDelay = 1.2f;

    private dfPanel _panel;
    private ChooseGiftPanelEvents chooseGiftPanel;
    private CongratulationPanelEvents congratulationPanel;
    private DetailLabelEvents detailLabelEvents;
    private CongratulationEvents congratulationEvents;
    private BonusGiftEvents bonusGiftEvents;
    private DummyItemPanelEvents dummyItemPanelEvents;
    private int giftId;
    private SmartLocalization.LanguageManager languageManager;
    public btnLuckyDraw luckyDrawButton;

    /// <summary>
    /// Runs in Start so that each child's Awake has already cached its controls before the state
    /// calls below use them.
    /// </summary>
    public void Start()
    {
        _panel = GetComponent<dfPanel>();
        chooseGiftPanel = _panel.GetComponentInChildren<ChooseGiftPanelEvents>();
        congratulationPanel = _panel.GetComponentInChildren<CongratulationPanelEvents>();
        detailLabelEvents = _panel.GetComponentInChildren<DetailLabelEvents>();
        congratulationEvents = _panel.GetComponentInChildren<CongratulationEvents>();
        bonusGiftEvents = _panel.GetComponentInChildren<BonusGiftEvents>();
        dummyItemPanelEvents = _panel.GetComponentInChildren<DummyItemPanelEvents>();
        showStateChooseGift();
    }

    public void showStateChooseGift()
    {
        congratulationPanel.setShow(false);
        chooseGiftPanel.setShow(true);
        // The language is reapplied before the text is read, so the prompt comes from the player's
        // current language.
        languageManager = SmartLocalization.LanguageManager.Instance;
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
        detailLabelEvents.setText(languageManager.GetTextValue("PickGiftBox_Popup_LuckyDraw"));
        congratulationEvents.setHidden(true);
        bonusGiftEvents.setHidden(false);
    }

    public void showStateCongratulation()
    {
        congratulationPanel.setShow(true);
        congratulationPanel.playAnimationFadeIn();
        dummyItemPanelEvents.playAnimationFadeOut();
        chooseGiftPanel.playAnimationFadeOut();
        languageManager = SmartLocalization.LanguageManager.Instance;
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
        detailLabelEvents.setText(languageManager.GetTextValue("Treasure_Popup_LuckyDraw"));
        congratulationEvents.setHidden(false);
        bonusGiftEvents.setHidden(true);
        addItem();
    }

    /// <summary>
    /// vGiftId picks the prize and vGiftIndex is the tapped box slot; the two are independent, so
    /// the prize shown in a slot comes from the id, not the slot.
    /// </summary>
    public void selectGiftId(int vGiftId, int vGiftIndex)
    {
        giftId = vGiftId;
        chooseGiftPanel.setHiddenGiftAtIndex(vGiftIndex);
        dummyItemPanelEvents.showDummyItem(true);
        dummyItemPanelEvents.setImageChooseAndRandomOther(vGiftIndex, CommonConfig.LUCKY_DRAW_IMAGE[giftId], giftId);
        StartCoroutine(StartWait());
    }

    /// <summary>
    /// The steps are spaced by the three delay fields: 0.7 s to fade the boxes, 0.5 s more to show
    /// the other prizes and 1.2 s more for the prize panel, 2.4 s after the tap in all.
    /// </summary>
    IEnumerator StartWait()
    {
        yield return new WaitForSeconds(fadeBoxesDelay);
        chooseGiftPanel.setShowGift(false);
        yield return new WaitForSeconds(showOtherItemsDelay);
        dummyItemPanelEvents.showAllOtherDummyItems();
        yield return new WaitForSeconds(showPrizeDelay);
        showStateCongratulation();
        // Name and image are set after showStateCongratulation, which has already started the
        // fade-in and granted the item.
        congratulationPanel.setItemName(CommonConfig.LUCKY_DRAW_LIST[giftId]);
        congratulationPanel.setItemImage(CommonConfig.LUCKY_DRAW_IMAGE[giftId]);
    }

    public void addItem()
    {
        Singleton<ItemEngine>.instance.addItem(CommonConfig.LUCKY_DRAW_NAME[giftId], 1,
        addItemComplete, ItemEngine.ReceiveType.GIFT.ToString(), ItemEngine.TransactionName.BOOSTER_PURCHASE.ToString(), ItemEngine.ReceiveType.GIFT.ToString());
    }

    /// <summary>
    /// Runs when the item engine finishes granting the lucky-draw item. It records analytics only
    /// for a granted item while a tracking session is running.
    /// </summary>
    private void addItemComplete(string itemName, int amount, string error = null)
    {
        // @fusion_track
        if (TrackController.IS_FUSEBOX_START_SESSION && string.IsNullOrEmpty(error))
        {
            // Keeps a per-item count: the first grant stores 1 and each later grant adds 1, so a
            // second gift of the same item stores 2.
            PlayerPrefs.SetInt("Boosters from giftbox" + itemName,
                !PlayerPrefs.HasKey("Boosters from giftbox" + itemName) ? 1 : PlayerPrefs.GetInt("Boosters from giftbox" + itemName) + 1);
            PlayerPrefs.Save();
            // Reads the count back after saving it, so the event carries the updated total, for
            // example 2 on the second gift.
            Singleton<TrackController>.instance.sendEvent("Boosters from giftbox", "Booster name", itemName, "First one",
                !PlayerPrefs.HasKey("Boosters from giftbox" + itemName) ? 1 : PlayerPrefs.GetInt("Boosters from giftbox" + itemName));

            Singleton<TrackController>.instance.sendEvent("Gift received", "Item name", itemName);
        }
    }

}
