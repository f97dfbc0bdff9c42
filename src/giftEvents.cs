/*
 * Each gift button spends one lucky draw's play count on click, picks a gift index by weighted
 * random and passes it to ContainerEvents with this button's giftID, then refreshes the progress
 * bar.
 */
using UnityEngine;
using System;
using SmartLocalization;

public class giftEvents : MonoBehaviour {

    public int giftID;

    private dfButton _button;
    private ContainerEvents containerEvents;
    private dfTweenFloat giftFadeOut;

    public void Awake()
    {
        _button = this.GetComponent<dfButton>();
        containerEvents = GameObject.Find("Container_Lucky").GetComponent<ContainerEvents>();
        giftFadeOut = this.GetComponent<dfTweenFloat>();
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Takes the draw's cost from the stored counter.
        PlayerPrefs.SetInt("LuckyDraw", PlayerPrefs.GetInt("LuckyDraw") - CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT);
        PlayerPrefs.Save();
        containerEvents.selectGiftId(GenerateGiftId(CommonConfig.LUCKY_DRAW_LIST, CommonConfig.LUCKY_DRAW_RATE), giftID);
        containerEvents.luckyDrawButton.RefreshLuckyDraw();
    }

    /// <summary>
    /// Returns an index into list_Item; rate_Item must have at least as many entries.
    /// </summary>
    public static int GenerateGiftId(string[] list_Item, int[] rate_Item)
    {
        // The first draw, before the gift key exists and once the display stage is reached, always
        // gives FIRST_LUCKY_INDEX.
        if (!PlayerPrefs.HasKey(CommonConfig.GIFT_KEY) && ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_LUCKY_STAGE)
            return CommonConfig.FIRST_LUCKY_INDEX;

        int totalRate = 0;
        for (int i = 0; i < list_Item.Length; i++)
            totalRate += rate_Item[i];

        // Each index appears as often as its rate: rates [1, 2, 1] give the pool [0, 1, 1, 2], so
        // index 1 comes up half the time.
        int[] pool = new int[totalRate];
        int index = 0;
        for (int i = 0; i < list_Item.Length; i++)
        {
            for (int j = 0; j < rate_Item[i]; j++)
            {
                pool[index] = i;
                index++;
            }
        }
        // The integer Range excludes its upper end, so every pool slot can be picked.
        return pool[UnityEngine.Random.Range(0, pool.Length)];
    }

    public void setShow(bool isShow)
    {
        _button.IsVisible = isShow;
    }

    public void playAnimationFadeOut()
    {
        giftFadeOut.Play();
    }
}
