/*
 * Opens the island-unlock popup on click. The click shows loading and requests the gem conversion
 * list. When that returns, loading is hidden, the popup is created and given the stored zone ids
 * and unlock conditions. setzoneId and setCondition must run before a click, or the popup gets
 * zeros and a null list.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenDoor : MonoBehaviour {
	int zoneId;
	int maxZone;
	private List<UnLockConditionGroup> unLockConditions;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		LoadingManager.ShowLoading(false);
		Singleton<ItemEngine>.instance.retrieveItemConversion ("gem", null, getItemListComplete);

	}
	public void getItemListComplete(Dictionary<string, int> itemAll) { 
		LoadingManager.HideLoading();
		GameObject popup = Instantiate(BundleManager.LoadPrefab ("Popup_UnlockIsland_Prefab", "CommonPopup")) as GameObject;
		PopupUnlockIsland dialog = popup.GetComponentInChildren<PopupUnlockIsland>();
		dialog.setZoneId (zoneId, maxZone);
		dialog.setCondition (unLockConditions);
	}
	public void setzoneId(int zoneId, int maxZone) {
		this.zoneId = zoneId;
		this.maxZone = maxZone;
	}
	public void setCondition(List<UnLockConditionGroup> unLockConditions) {
		this.unLockConditions = unLockConditions;
	}
}
