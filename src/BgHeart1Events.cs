/*
 * Sells a heart, or an unlimited heart when isUnlimitedHeart is set, for gems. Start shows loading
 * and asks ItemEngine for the gem conversion list. The callback keeps the chosen item's price,
 * shows it on the button and hides loading. A click from a logged-in player with enough gems
 * starts the conversion. Too few gems opens an error popup instead. When the conversion finishes,
 * the tracked purchase count may be updated, the item dialog is refreshed and the shop dialog two
 * parents up is removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BgHeart1Events: MonoBehaviour {
	public bool isUnlimitedHeart;
	private string itemName;
	private int price;
	public dfButton buttonPrice;


	// Use this for initialization
	public void Start () {
		LoadingManager.ShowLoading(false);
		itemName = isUnlimitedHeart ? "unlimited_heart" : "heart";
		Singleton<ItemEngine>.instance.retrieveItemConversion ("gem", null, getItemListComplete);
	}

	private void getItemListComplete(Dictionary<string, int> itemAll) {
		// If the item is absent, price keeps its default of zero and the button text is unchanged.
		if (itemAll.TryGetValue (itemName, out price)) {
			buttonPrice.Text = price.ToString ();
		}
		LoadingManager.HideLoading();
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		if (PlayerInfo.IsLoggedIn) {
			// The price compared here is the one stored by getItemListComplete; until that
			// callback runs it is still zero.
			if (Singleton<PlayerInfo>.instance.PlayerItem ["gem"] >= price) {
				LoadingManager.ShowLoading(false);
				Singleton<ItemEngine>.instance.convertItem ("gem", itemName, onConvertComplete);
			} else {
				Instantiate(BundleManager.LoadPrefab ("Popup_GemError_Prefab", "CommonPopup"));
			}
		}
	}

	private void onConvertComplete(string itemName, int amount, string error = null) {
		if (TrackController.IS_FUSEBOX_START_SESSION) {
			// Stores a running purchase total that starts at 1 when the key is absent, so the
			// event below reports the total, not just this purchase.
			PlayerPrefs.SetInt("Extra heartscount", PlayerPrefs.HasKey("Extra heartscount") ? PlayerPrefs.GetInt("Extra heartscount") + 1 : 1);
			PlayerPrefs.Save();
			Singleton<TrackController>.instance.sendEvent("Extra hearts", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()), "Total", PlayerPrefs.GetInt("Extra heartscount"));
		}
		PopupItem.instance.GetComponentInChildren<ItemDialog>().initItemDialog();
		transform.parent.parent.GetComponent<HeartShopDialog>().RemoveDialog();
	}
}
