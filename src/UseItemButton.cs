/*
 * Drives one item slot button during play. Awake finds the GamePlay object and subscribes to its
 * static events. On prepare, the item may be used automatically; on start, each move and each item
 * use, SetAvailableFlag recomputes the owned count and whether the button is enabled. Update
 * mirrors that state each frame into the button, a highlight effect created in Start, and a count
 * badge. A click either goes to the registered tutorial handler during an item tutorial step or
 * toggles GamePlay's item-use mode for this item.
 */
using UnityEngine;
using System;

public class UseItemButton : MonoBehaviour {
	
    public string itemName;
    public bool isUsing;
    public bool isAvailable;

    public int count;

    bool isAmountMoreThanOne;
	
    private dfButton _button;

    private dfLabel amount;
    private dfSlicedSprite badge;

    private GamePlay gamePlay;

    private SlotNumber slotNumber;

    private SpriteRenderer usingEffect;

    public delegate void Callback();

    public delegate void ItemClickCallback(string name);
    /// <summary>
    /// Static, so one set of handlers is shared by every button. A handler should be added through
    /// ItemEventHandle before a tutorial item step can be clicked.
    /// </summary>
    protected static ItemClickCallback _itemClickCallback; 

	// Use this for initialization
	public void Awake () {
        _button = GetComponent<dfButton>();
        amount = GetComponentInChildren<dfLabel>();
        if (amount != null) {
		    // The badge is the sliced sprite holding the count label, so both show or hide
		    // together.
		    badge = amount.transform.parent.GetComponent<dfSlicedSprite>();
        }
        slotNumber = GetComponent<SlotNumber>();
        gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();

        GamePlay.GamePrepared += AutoUseItem;
        GamePlay.GameStarted += SetAvailableFlag;
        GamePlay.Moved += SetAvailableFlag;
        GamePlay.ItemUsed += SetAvailableFlag;

	}

    public void Start() {
        GameObject effect = Instantiate(BundleManager.LoadPrefab("Fx_activeItem_prefab", "CommonEffect"), transform.position, transform.rotation) as GameObject;
        effect.transform.parent = transform;
        usingEffect = effect.GetComponentInChildren<SpriteRenderer>();
        usingEffect.sortingLayerName = "Particle";
        
    }

    public void AutoUseItem() {
        // Auto-use runs only when ITEM_AUTO_USE marks this item true and at least one is held. It
        // selects the item in GamePlay, uses it, and marks this button in use.
        if (CommonConfig.ITEM_AUTO_USE.ContainsKey(itemName) && CommonConfig.ITEM_AUTO_USE[itemName] && GamePlay.itemCount.ContainsKey(itemName) && GamePlay.itemCount[itemName] > 0) {
            gamePlay.itemToUse = itemName;
            gamePlay.useItem();
            isUsing = true;
        }else {
            isUsing = false;
        }
    }

    public static event ItemClickCallback ItemEventHandle {
        add {
            _itemClickCallback += value;
        }

        remove {
            _itemClickCallback-= value;
        }
    }

    // Update is called once per frame
    public void Update () {
        _button.IsEnabled = isAvailable;

        // The highlight is on when the item's ITEM_ISUSING check returns true, auto-use marked it,
        // or GamePlay is in item-use state with this item selected. It is written only when it
        // changes.
        if (usingEffect.enabled != (CommonConfig.ITEM_ISUSING.ContainsKey(itemName) && CommonConfig.ITEM_ISUSING[itemName]() || isUsing || (gamePlay.InUseItemStates && gamePlay.itemToUse == itemName))) {
            usingEffect.enabled = CommonConfig.ITEM_ISUSING.ContainsKey(itemName) && CommonConfig.ITEM_ISUSING[itemName]() || isUsing || (gamePlay.InUseItemStates && gamePlay.itemToUse == itemName);
        }

        // The live count from GamePlay.itemCount is shown only when more than one is held; a
        // single item hides the badge.
        if (amount != null && badge != null && isAmountMoreThanOne) {
            amount.Text = GamePlay.itemCount[itemName].ToString();
            badge.IsVisible = true;
        }else if (badge != null) {
            badge.IsVisible = false;
        }
	}
    
    public void SetItemName() {
        if (GamePlay.itemList != null) {
            // Slot numbers start at 1: slot 1 reads itemList[0], and ITEM_LIST maps that entry to
            // the item name.
            itemName = CommonConfig.ITEM_LIST[GamePlay.itemList[slotNumber.slotNumber-1]];
            SetAvailableFlag();
        }
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        // This is an item tutorial step when the stage has tutorial info whose current step has
        // type "item" and the stage's tutorial key is not yet saved. The click is reported instead
        // of used, and the button stays disabled until SetAvailableFlag runs again.
        if (StageEngine.stage.HasValue && !PlayerPrefs.HasKey("Tutorial_Stage_"+StageEngine.stage.Value) && CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(StageEngine.stage.Value) && CommonConfig.TUTORIAL_STAGE_INFO[StageEngine.stage.Value].ContainsKey(CommonConfig.TUTORIAL_STEP) && CommonConfig.TUTORIAL_STAGE_INFO[StageEngine.stage.Value][CommonConfig.TUTORIAL_STEP].type.Equals("item")) {
            _itemClickCallback(this.itemName);
            isAvailable = false;
        }else {
            gamePlay.itemToUse = itemName;
            gamePlay.toggleUseItemState();
        }

        // In the first tracked session on stage 5, clicking an undo or a swap item sends its step
        // event once, marked in PlayerPrefs.
        if (Singleton<TrackController>.instance.getSessionCount() == 1 && TrackController.IS_FUSEBOX_START_SESSION && StageEngine.stage.HasValue) {
            if (!PlayerPrefs.HasKey("33. Stage 5 oops! Clicked") && StageEngine.stage.Value == 5 && this.itemName.Contains("undo")) {
                Singleton<TrackController>.instance.sendEvent("First session", "Steps", "33. Stage 5 oops! Clicked", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                PlayerPrefs.SetInt("33. Stage 5 oops! Clicked",1);
                PlayerPrefs.Save();
            }else if (!PlayerPrefs.HasKey("34. Stage 5 Swap! Clicked") && StageEngine.stage.Value == 5 && this.itemName.Contains("swap")) {
                Singleton<TrackController>.instance.sendEvent("First session", "Steps", "34. Stage 5 Swap! Clicked", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                PlayerPrefs.SetInt("34. Stage 5 Swap! Clicked",1);
                PlayerPrefs.Save();
            }
        }
		
    }

    private void SetAvailableFlag() {
        // The count is 0 when GamePlay has no count table or no entry for this item.
        count = (GamePlay.itemCount != null && GamePlay.itemCount.ContainsKey(itemName))?GamePlay.itemCount[itemName]:0;
        // Enabled needs a positive count, a passing ITEM_ENABLE check if the item has one, no
        // other item selected in use mode, and a game still running.
        isAvailable = (count > 0 && (!CommonConfig.ITEM_ENABLE.ContainsKey(itemName) || CommonConfig.ITEM_ENABLE[itemName]()) && (!gamePlay.InUseItemStates || gamePlay.itemToUse == itemName) && !gamePlay.isGameTerminated());
        isAmountMoreThanOne = count > 1;
    }
}
