using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The island unlock popup (Popup_UnlockIsland_Prefab), on its unlock-with-gems button. It lists
/// the zone's unlock conditions and the gem price, fills the popup's BoxSelectUnlock boxes so
/// friends can be asked, and on click buys the zone's unlock item with gems, unlocks the zone and
/// reloads the map.
/// </summary>
public class PopupUnlockIsland : MonoBehaviour {

	/// <summary>
	/// The highest zone number the map holds.
	/// </summary>
	public static int MaxZone;

	public dfLabel conditionLabel;
	public dfLabel priceLabel;

	private int zoneId;
	private int price;

	/// <summary>
	/// The gem prices were loaded by the caller just before the popup opened.
	/// </summary>
	public void setZoneId(int zoneId, int maxZone = 0) {
		this.zoneId = zoneId;
		if (maxZone > 0) {
			MaxZone = maxZone;
		}
		Singleton<PlayerInfo>.instance.ItemPrice.TryGetValue(getUnlockItemName(), out price);
		priceLabel.Text = price.ToString();
	}

	/// <summary>
	/// One line per condition, e.g. "[ ] star 5/9", the gem one aside (its price shows); message
	/// and achievement conditions also fill the boxes, as MapSagaEvents does for the gates.
	/// </summary>
	public void setCondition(List<UnLockConditionGroup> unLockConditions) {
		List<string> lines = new List<string>();
		List<Unlock> boxUnlocks = new List<Unlock>();
		List<bool> boxComplete = new List<bool>();
		if (unLockConditions != null) {
			foreach (UnLockConditionGroup group in unLockConditions) {
				foreach (UnLockCondition condition in group.data) {
					foreach (Unlock unlock in condition.unlocks) {
						if (unlock.type.Equals("item")) {
							continue;
						}
						lines.Add((condition.isComplete ? "[x] " : "[ ] ") + unlock.name + (unlock.ofStar > 0 ? " " + unlock.star + "/" + unlock.ofStar : string.Empty));
						if (!unlock.type.Equals("item") && !unlock.type.Equals("stage")) {
							boxUnlocks.Add(unlock);
							boxComplete.Add(condition.isComplete);
						}
					}
				}
			}
		}
		conditionLabel.Text = string.Join("\n", lines.ToArray());

		BoxSelectUnlock[] boxes = transform.root.GetComponentsInChildren<BoxSelectUnlock>();
		for (int i = 0; i < boxes.Length && i < boxUnlocks.Count; i++) {
			boxes[i].setZoneId(zoneId);
			boxes[i].setCondition(unLockConditions);
			boxes[i].setImageBox(boxUnlocks[i]);
			if (boxComplete[i]) {
				boxes[i].setUnlock();
			}
			// Friends can be asked only for the next island to unlock.
			if (ScrollMapSagaPanelEvents.maxZoneId == zoneId) {
				boxes[i].setIsCurrentStage();
			}
		}
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		int gem = 0;
		Singleton<PlayerInfo>.instance.PlayerItem.TryGetValue("gem", out gem);
		if (gem >= price) {
			LoadingManager.ShowLoading(false);
			Singleton<ItemEngine>.instance.convertItem("gem", getUnlockItemName(), onConvertComplete, ItemEngine.TransactionName.UNLOCK_ISLAND.ToString());
		} else {
			Instantiate(BundleManager.LoadPrefab("Popup_GemError_Prefab", "CommonPopup"));
		}
	}

	/// <summary>
	/// The item a friend sends to help, as BoxSelectUnlock names it.
	/// </summary>
	private string getUnlockItemName() {
		return "unlock_zone_" + zoneId;
	}

	private void onConvertComplete(string itemName, int amount, string error = null) {
		if (string.IsNullOrEmpty(error)) {
			Singleton<StageEngine>.instance.unlockZone(zoneId, onUnlockComplete);
		} else {
			// The server refuses when it holds fewer gems than the client's count showed.
			LoadingManager.HideLoading();
			Instantiate(BundleManager.LoadPrefab("Popup_GemError_Prefab", "CommonPopup"));
		}
	}

	private void onUnlockComplete() {
		// The gem count is fetched again before the map reloads with the island open.
		Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, reloadMap);
	}

	private void reloadMap(Dictionary<string, int> itemList) {
		Application.LoadLevel("Map");
	}
}
