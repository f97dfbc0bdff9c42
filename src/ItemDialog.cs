/*
 * Prepares the pre-stage item dialog through a chain of requests: item conversion, then the
 * player's items, then the stage's popular items. When the popular list arrives, it refreshes the
 * heart panel and fills the item slots. It then opens a discount bundle popup or hides the loading
 * overlay. In saga mode, slots are ordered by slotNumber and filled from the popular list, then
 * locked or unlocked by tutorial stages and UNLOCK_ITEM_LIST. That same pass sets the static
 * allowDiscountBundle flag, and checkAndDecreaseAmount spends an owned item or gems for a chosen
 * slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDialog : MonoBehaviour {
    public dfPanel _panel;

    public SelectItem[] selectItems;
	private List<ItemPopular> itemPopularList;
	private List<SelectItem> slotsItem = new List<SelectItem>();

	public GameObject container;
    private int stage_id;

	public static bool allowDiscountBundle;
	private List<ItemPopular> PopularCheckList;

    public void Awake() {
		// A null stage gives 0, which is then sent as the stage for the popular-item request.
		stage_id = StageEngine.stage.GetValueOrDefault();

		this._panel = this.GetComponent<dfPanel>();
		this.selectItems = this._panel.GetComponentsInChildren<SelectItem> ();

		// Clears the items chosen for the coming stage each time the dialog opens.
		Singleton<PlayerInfo>.instance.useItemList = new Dictionary<string, int>();
		initItemDialog ();

		if(!string.IsNullOrEmpty(AdvertiseEngine.Ads)){
			Instantiate(BundleManager.LoadPrefab("Popup_Advertise_Prefab", "CommonPopup"));	
		}
		
    }

	public void initItemDialog(){
		LoadingManager.ShowLoading (false);
		// Each callback starts the next request; the overlay shown here is hidden at the end of
		// retrivePopularItem in the branches that do not open the discount popup.
		Singleton<ItemEngine>.instance.retrieveItemConversion("gem", new ItemEngine.CallbackComplete(getItemListComplete));
	}

	private void getItemListComplete(Dictionary<string, int> itemAll) {
		Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null,  new ItemEngine.CallbackComplete(showMyItem));
	}

	private void showMyItem(Dictionary <string, int> itemList) {
		Singleton<ItemEngine>.instance.retrieveItemPopular(stage_id.ToString(), new ItemEngine.ItemPopularCallback(retrivePopularItem));
	}
	
	private void retrivePopularItem(List< ItemPopular> _itemPopularList) {

		base.GetComponentInChildren<HeartPanel> ().setHeart ();
		// A reply without a list leaves the saga slots locked.
		this.itemPopularList = _itemPopularList ?? new List<ItemPopular>();
		// Same list object, not a copy, so removals from PopularCheckList in setSelectItem also
		// shrink itemPopularList.
		PopularCheckList = this.itemPopularList;
		setSelectItem ();

		// allowDiscountBundle here is the value setSelectItem has just computed.
		if (ItemDialog.allowDiscountBundle && StageEngine.stage != null) {
				
			// The popup opens when this stage's stored count is a multiple of ROUND_TO_DISPLAY,
			// and the count then goes back to 1.
			if(PlayerPrefs.HasKey("Stage finished uniqueGame over" + StageEngine.stage.Value) 
			   && PlayerPrefs.GetInt("Stage finished uniqueGame over" + StageEngine.stage.Value)%CommonConfig.ROUND_TO_DISPLAY == 0
			   && GamePlay.mode == CommonConfig.SAGA_MODE) {
				
				PlayerPrefs.SetInt("Stage finished uniqueGame over" + StageEngine.stage.Value, 1);
				Instantiate(BundleManager.LoadPrefab("Popup_DiscountBundle_Prefab", "CommonPopup"));
			} else {
				LoadingManager.HideLoading();
			}
		} else {
			LoadingManager.HideLoading();		
		}
	}
	
	
	// <summary> A method to sorting ItemSlots </summary>	
	private void SortingOrder() {
			// Orders slots by slotNumber from 1 up to the slot count: numbers 2, 1, 3 give order
			// 1, 2, 3. Numbers outside that range are dropped, and duplicates are all kept.
			slotsItem.Clear();
			for (int i = 1; i <= selectItems.Length; i++) {
				foreach (SelectItem selectItem in selectItems) {
					if (i == selectItem.slotNumber) {
					slotsItem.Add (selectItem);
					}
				}
		}
	}

	public void setSelectItem() {
		Dictionary<string, int> itemPrice = Singleton<PlayerInfo>.instance.ItemPrice;
		Dictionary<string, int> itemType = Singleton<PlayerInfo>.instance.ItemType;

		int i = 1;
		int itemPopIndex = 0;
	if(GamePlay.mode == CommonConfig.SAGA_MODE){
		SortingOrder();
		// The n-th ordered slot takes the n-th popular item; slots past the end of the list are
		// locked.
		foreach (SelectItem selectItem in slotsItem) {
			if(itemPopularList.Count > itemPopIndex){
				ItemPopular item = itemPopularList[itemPopIndex];
				selectItem.item_id = int.Parse(item.itemPopularId);
				selectItem.item_name = item.name;
				selectItem.setLockItem(false);
				selectItem.item_class = System.Enum.GetName(typeof(Item.ItemClass),item.itemType);
				selectItem.itemPopularType = item.type;
				selectItem.setUILayout();
				selectItem.setInitUI();
			} else {
				selectItem.setLockItem(true);
			}
			itemPopIndex++;
		}
	} else {
		// Outside saga mode, Special items name the class A slots in item_id order. The first
		// Special key in ItemPrice goes to item_id 1, the next to item_id 2, and so on.
		foreach (string key in itemPrice.Keys) {
			foreach (SelectItem selectItem in selectItems) {
				if (selectItem.item_class.Equals("A") 
				    && selectItem.item_id == i
				    && itemType[key]==(int)Item.ItemClass.Special) {
					selectItem.item_name = key;
					i++;
					break;
				}
			}
		}
		foreach (SelectItem selectItem in selectItems) {
			selectItem.setUILayout();
			selectItem.setInitUI();
		}
	}

		GameTutorialMode tutorialMode = container.GetComponent<GameTutorialMode>();
		int runningStage = ScrollMapSagaPanelEvents.currentStage;
		if (GamePlay.mode == CommonConfig.SAGA_MODE) {
			// Locks every saga slot, then unlocks those whose item a tutorial stage up to the
			// current one introduces.
			foreach (SelectItem item in slotsItem) {
				item.setLockItem(true);
			}
			for (int stageIndex = 1; stageIndex <= runningStage; stageIndex++) {
				if (CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(stageIndex)) {
					string[] itemToUnlock = CommonConfig.TUTORIAL_STAGE_ITEM[stageIndex];
					foreach (SelectItem item in slotsItem) {
						for (int a = 0; a < itemToUnlock.Length; a++) {
							if (item.item_name.Equals(itemToUnlock[a])) {
								item.setLockItem(false);
							}
						}
					}
				}
			}

			// A slot still locked stays locked only if its item is in UNLOCK_ITEM_LIST; any other
			// item is unlocked.
			foreach (SelectItem item in slotsItem) {
				bool isUnlockItem = false;
				if (item.isLock) {
					foreach (string itemName in CommonConfig.UNLOCK_ITEM_LIST) {
						if (itemName.Equals(item.item_name)) {
							isUnlockItem = true;
						}
					}
					if (isUnlockItem == false) {
						item.setLockItem(false);
					}
				}
			}

			tutorialMode.enabled = true;
			// Drops popular items not in UNLOCK_ITEM_LIST; popIndex steps back after each removal
			// so the item shifted into this index is not skipped.
			for (int popIndex = 0; popIndex < itemPopularList.Count; popIndex++) {
				bool isUnlockItem = false;
				foreach (string itemName in CommonConfig.UNLOCK_ITEM_LIST) {
					if (itemName.Equals(itemPopularList[popIndex].name)) {
						isUnlockItem = true;
					}
				}
				if (isUnlockItem == false) {
					PopularCheckList.RemoveAt(popIndex);
					popIndex--;
				}
			}

			// The bundle stays allowed only if every remaining listed item already had its
			// tutorial by the current stage; the first item without one clears the flag and ends
			// the method.
			allowDiscountBundle = true;
			foreach (ItemPopular item in PopularCheckList) {
				bool isTutorialAlready = false;
				for (int stageIndex = 1; stageIndex <= runningStage; stageIndex++) {
					if (CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(stageIndex)) {
						string[] itemToUnlock = CommonConfig.TUTORIAL_STAGE_ITEM[stageIndex];
						for (int a = 0; a < itemToUnlock.Length; a++) {
							if (item.name.Equals(itemToUnlock[a])) {
								isTutorialAlready = true;
							}
						}
					}
				}

				if (isTutorialAlready == false) {
					allowDiscountBundle = false;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Acts on every slot holding itemName. If Item.checkItemIsAlready accepts it, one owned item
	/// is deducted. The gem price is taken only while userHasItem is false, which is then set so
	/// that slot is charged once.
	/// </summary>
	public void checkAndDecreaseAmount(string itemName) {
		foreach(SelectItem item in this.selectItems) {
			if(itemName == item.item_name){
				Item itemTmp = new Item(item.item_id, itemName, 
	                 item.item_class, Singleton<PlayerInfo>.instance.ItemPrice[itemName]);
				if(Item.checkItemIsAlready(itemTmp)){
					Singleton<PlayerInfo>.instance.PlayerItem[itemName]--;
					if(item.userHasItem == false) {
						Item.GemsAmount -= itemTmp.itemAmount;
						item.userHasItem = true;
					}
				}
			}
		}
	}
}
