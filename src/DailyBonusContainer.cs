/*
 * Drives the daily bonus dialog. On Start it compares each day item's itemNumber with the
 * consecutive-day count in PlayerPrefs, grants today's reward through ItemEngine and animates its
 * check. Every frame it shows a countdown. A clickable item calls setItemSelect, which reveals
 * item 8 or 9 depending on whether day 7 was picked. CloseButtonDailyBonus calls RemoveDialog,
 * which plays the exit tween and then destroys the whole root object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class DailyBonusContainer : MonoBehaviour {
	/// <summary>
	/// Set in the inspector; Update rewrites its text every frame.
	/// </summary>
	public dfLabel remainingTimeLabel;
	private dfPanel _panel;
	/// <summary>
	/// Index 1 is the exit tween played by RemoveDialog, so this object needs at least two
	/// dfTweenVector3 components.
	/// </summary>
	private dfTweenVector3[] tweenVector3;

	public DailyBonusContainer () {}

	public void Awake () {
		_panel = GetComponent<dfPanel> ();
		tweenVector3 = GetComponents<dfTweenVector3> ();
	}
	
	// Use this for initialization
	public void Start () {
		setItemList();
	}
	
	public void setItemList () {
		DailyBonusItem[] dailyBonusItemList = _panel.GetComponentsInChildren<DailyBonusItem>();
		foreach(DailyBonusItem dailyBonusItem in dailyBonusItemList) {
			// Every item starts unclickable; only today's item is made clickable, in
			// setSelectWithAnimation.
			dailyBonusItem.setCanClick(false);
			// Example: a count of 3 disables and checks items 1 and 2, animates item 3, and leaves
			// items 4 onward enabled and unchecked.
			if(dailyBonusItem.itemNumber < PlayerPrefs.GetInt(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY)) {
				dailyBonusItem.getButton().Disable();
				dailyBonusItem.setCheckIcon(true);
			}
			else if(dailyBonusItem.itemNumber == PlayerPrefs.GetInt(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY)) {
				StartCoroutine(setSelectWithAnimation(dailyBonusItem));

			}
			else {
				dailyBonusItem.getButton().Enable();
				dailyBonusItem.setCheckIcon(false);
			}
			// itemNumber is 1-based, so itemNumber - 1 indexes the reward name and count lists. A
			// value of 0 or above the list length indexes outside them.
			dailyBonusItem.setItemName(TrackController.UppercaseFirst(CommonConfig.DAILYBONUS_ITEM_LIST[dailyBonusItem.itemNumber - 1]) + " x" + CommonConfig.DAILYBONUS_ITEM_NUMBER[dailyBonusItem.itemNumber - 1]);
			// Item 7 keeps the sprite it already has.
			if(dailyBonusItem.itemNumber != 7) {
				dailyBonusItem.setItemImage("item-" + CommonConfig.DAILYBONUS_ITEM_LIST[dailyBonusItem.itemNumber - 1]);
			}
			
		}
	}

	private IEnumerator setSelectWithAnimation (DailyBonusItem dailyBonusItem) {
		dailyBonusItem.getButton().Enable();
		dailyBonusItem.setCheckIcon(false);
		// The day's item can be picked until it is checked.
		dailyBonusItem.setCanClick(true);
		// The reward is granted as soon as the dialog opens, not on click; a click only reveals
		// item 8 or 9.
		Singleton<ItemEngine>.instance.addItem (CommonConfig.DAILYBONUS_ITEM_LIST[dailyBonusItem.itemNumber - 1], CommonConfig.DAILYBONUS_ITEM_NUMBER[dailyBonusItem.itemNumber - 1], null, string.Empty, string.Empty, string.Empty);
		// After two seconds the item is disabled, its check scales up and stays shown.
		yield return new WaitForSeconds(2.0f);
		dailyBonusItem.getButton().Disable();
		dailyBonusItem.showAnimationScaleUp();
		dailyBonusItem.setCheckIcon(true);
	}
	
	public void setItemSelect (DailyBonusItem selectedItem) {
		DailyBonusItem[] dailyBonusItemList = _panel.GetComponentsInChildren<DailyBonusItem>();
		foreach(DailyBonusItem dailyBonusItem in dailyBonusItemList) {
			dailyBonusItem.setCanClick(false);
			// Item 8 appears for any picked day but 7, and item 9 only for day 7. Each call also
			// makes every item unclickable, so it takes effect at most once per dialog.
			if(dailyBonusItem.itemNumber == 8) {
				if(selectedItem.itemNumber != 7) {
					dailyBonusItem.setVisible(true);
				}
			}
			if(dailyBonusItem.itemNumber == 9) {
				if(selectedItem.itemNumber == 7) {
					dailyBonusItem.setVisible(true);
				}
			}
		}
	}


	public void RemoveDialog(){
		tweenVector3[1].Play();
		StartCoroutine(DestroyDialog());
	}

	private IEnumerator DestroyDialog(){
		// The 0.6 second wait lets the exit tween play before the root object is destroyed.
		yield return new WaitForSeconds(0.6f);
		Destroy(transform.root.gameObject);
	}

	void Update () {
		double seconds = Singleton<TrackController>.instance.getTimeSpanBetween(Singleton<TrackController>.instance.getTimeStampToday(), Singleton<TrackController>.instance.getTimeStampNow());
		// Remaining time is 36 hours minus the seconds since getTimeStampToday. Example: 10 hours
		// elapsed leaves 93600 s, shown as "26:0:0" because fields are not zero-padded. Past 36
		// hours the parts turn negative.
		double secondRemain = 36 * 60 * 60 - seconds;
		remainingTimeLabel.Text =  "Remaining " + (int)(secondRemain / 60 / 60) + ":" + (int)(secondRemain%3600 / 60) + ":" + (int)(secondRemain%60);
	}
}
