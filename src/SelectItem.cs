/*
 * Runs one booster slot in the pre-stage item picker. A click grants a free item on a tutorial
 * stage, gives back an item already chosen, passes the gem price to Item.checkAvailable for an
 * item the player lacks, or reserves one the player owns. OnClick changes the shared PlayerInfo
 * counts in PlayerItem and the chosen set in useItemList, then calls Item.init and setInitUI,
 * which reads those counts to pick the priced or the "Use" layout. The public lock, layout and
 * enable methods are not called from OnClick; they use the sprite cached in Awake, so Awake must
 * run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;

public class SelectItem : MonoBehaviour {
    private dfButton _button;
    public dfLabel lbPrice;
    public dfLabel lbDescription;
    public dfLabel itemCountLabel;
    public dfSlicedSprite bgItemUse;
    public dfSlicedSprite bgAmount;
    public dfSlicedSprite bgAmount2;
    public dfSlicedSprite bgSpacialItem;
    public dfSlicedSprite itemIcon;
    public dfLabel nameSpacialLabel;
    public dfLabel lbItemUse;
    public dfSlicedSprite lockPanel;
    public int item_id;
    public string item_name;
    public string item_class;
    /// <summary>
    /// Set to true by the owned-item branch of OnClick; the zero-count branch reads it to choose
    /// between giving back a chosen item and trying a priced purchase.
    /// </summary>
    public bool userHasItem;
    public bool isLock;
    /// <summary>
    /// Compared with CommonConfig.ITEM_TYPE_POPULAR and ITEM_TYPE_RECOMMEND in setUILayout; any
    /// other value hides the ribbon.
    /// </summary>
    public int itemPopularType;
    private GamePlay gameplay;
    public dfSlicedSprite _slicedSprite;
    /// <summary>
    /// Item names given free on the current tutorial stage, filled by setInitUI.
    /// </summary>
    private string[] itemTutorials;
    private LanguageManager languageManager;

    // define delegate
    public delegate void TutorialEventHandle();

    // define event
    public static event TutorialEventHandle eventItemSelection;

    /// <summary>
    /// The handlers added to eventItemSelection, kept so that they can be removed again.
    /// </summary>
    public static List<TutorialEventHandle> delegates = new List<TutorialEventHandle>();
    // this variable hold a number to tell which item we are clicking.
    public  int slotNumber;


    public void Awake()
    {
        _slicedSprite = GetComponent<dfSlicedSprite>();  // if we put this in Start() method, it will init the _slicedSprite after the CircusTutorial popup is shown. so setEnableItem() meothod won't work fine.
        languageManager = LanguageManager.Instance;
        // The language is switched before the first text lookup, so the placeholder description
        // comes out in the player's chosen language.
        languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
        lbDescription.Text = languageManager.GetTextValue("Select_Popup_Item");
    }
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        // Set label 1
        lbDescription.Text = Singleton<PlayerInfo>.instance.ItemDescription.ContainsKey(item_name) ? Singleton<PlayerInfo>.instance.ItemDescription[item_name] : string.Empty;

        // Track FuseBox
        int itemId = CommonConfig.ITEM_LIST.SingleOrDefault(x => x.Value == item_name).Key;
        // SingleOrDefault above throws if two list entries share this name, and falls back to the
        // default key when none match. The amount starts at 0 and is replaced by the price only on
        // the purchase path.
        Item item = new Item(itemId, item_name, item_class, 0);

        // Tracking runs only while a tracking session is started and the game is in saga mode. It
        // does not affect the selection logic below.
        if(TrackController.IS_FUSEBOX_START_SESSION && GamePlay.mode == CommonConfig.SAGA_MODE){
            // First-session milestones: the else-if chain sends at most one per click, and the
            // stored PlayerPrefs key makes each fire once. For example, choosing a name containing
            // "fix" on stage 4 sends step 23 a single time.
            if (Singleton<TrackController>.instance.getSessionCount() == 1){
                if (PlayerPrefs.HasKey("23. Stage 4 Fix! Selected") == false && StageEngine.stage.Value == 4 && item_name.Contains("fix") == true){
                    Singleton<TrackController>.instance.sendEvent("First session", "Steps", "23. Stage 4 Fix! Selected", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                    PlayerPrefs.SetInt("23. Stage 4 Fix! Selected", 1);
                    PlayerPrefs.Save();  // flush it
                }else if (PlayerPrefs.HasKey("30. Stage 5 Oops! Selected") == false && StageEngine.stage.Value == 5  && item_name.Contains("undo") == true){
                    Singleton<TrackController>.instance.sendEvent("First session", "Steps", "30. Stage 5 Oops! Selected", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                    PlayerPrefs.SetInt("30. Stage 5 Oops! Selected", 1);
                    PlayerPrefs.Save();  // flush it
                }else if (PlayerPrefs.HasKey("31. Stage 5 Swipe! Selected") == false && StageEngine.stage.Value == 5  && item_name.Contains("swap") == true){
                    Singleton<TrackController>.instance.sendEvent("First session", "Steps", "31. Stage 5 Swipe! Selected", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                    PlayerPrefs.SetInt("31. Stage 5 Swipe! Selected", 1);
                    PlayerPrefs.Save();  // flush it
                }
            }
            
            // The key includes item_name, so the first selection of each booster is reported once,
            // together with its stage number.
            if (!PlayerPrefs.HasKey("first Boosters boughtStage bought first time" + item_name)){
                Singleton<TrackController>.instance.sendEvent("Boosters bought", "Name of the Booster", item_name, "Stage bought first time", StageEngine.stage.Value);
                PlayerPrefs.SetInt("first Boosters boughtStage bought first time" + item_name, 1);
                PlayerPrefs.Save();
            }
            // This key is only read here. If it is present, the reported value is 1; otherwise it
            // is 0.
            if(PlayerPrefs.HasKey("Boosters bought" + item_name + "Failed or not")){
                Singleton<TrackController>.instance.sendEvent("Boosters bought", "Name of the Booster", item_name, "Failed or not", 1f);
            }else{
                Singleton<TrackController>.instance.sendEvent("Boosters bought", "Name of the Booster", item_name, "Failed or not", 0f);
            }
        }

        // Handle click logic
        if (StageEngine.stage.HasValue && !PlayerPrefs.HasKey("Tutorial_Stage_" + StageEngine.stage.Value) && GamePlay.mode == CommonConfig.SAGA_MODE && CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(StageEngine.stage.Value)) {
            // Tutorial branch: on a stage listed in TUTORIAL_STAGE_ITEM whose tutorial key is not
            // stored yet, each click adds one to the count (or starts it at 1) without charging,
            // and the slot is shown released.
            Item.checkAvailable(item);
            Singleton<PlayerInfo>.instance.PlayerItem[item_name] = Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(item_name) ? Singleton<PlayerInfo>.instance.PlayerItem[item_name] + 1 : 1;
            setUIButtonReleased(true);

            // invoke event. when this event is triggered, CircusTutorial popup can capture it and show next tutorial.
            eventItemSelection();
        }else if(Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(item_name) && Singleton<PlayerInfo>.instance.PlayerItem[item_name] <= 0) {
            // Reached when the count is 0 or less. With userHasItem set and the item already
            // chosen, the click returns the reserved item: the count rises by one and the name
            // leaves useItemList.
            if (userHasItem) {
                if (Item.checkItemIsAlready(item)) {
                    Item.checkAvailable(item);
                    Singleton<PlayerInfo>.instance.PlayerItem[item_name] = Singleton<PlayerInfo>.instance.PlayerItem[item_name] + 1;
                    setUIButtonReleased(true);
                    Singleton<PlayerInfo>.instance.useItemList.Remove(item_name);
                }
            }else {
                // Not owned: the price becomes the requested amount, so Item.checkAvailable can
                // weigh it against the player's gems.
                item.itemAmount = Singleton<PlayerInfo>.instance.ItemPrice[item_name];
                bool? val = Item.checkAvailable(item);
                // A null result with neither enough gems nor a full slot list opens the gem error
                // popup. The button then shows pushed only if the item ended up chosen.
                if (val == null && Item.hasEnoughGem(item) == false && Item.hasFullSlot(item) == false) {
                    Instantiate(BundleManager.LoadPrefab("Popup_GemError_Prefab", "CommonPopup"));
                }
                setUIButtonReleased(!Item.checkItemIsAlready(item));
            }
        }else {
            // Count above 0, or no entry for the name yet: the slot is marked as owned and the
            // selection is toggled.
            userHasItem = true;
            // Already chosen: the reservation is undone by returning one to the count, so 2 left
            // after choosing becomes 3 again.
            if (Item.checkItemIsAlready(item)) {
                Item.checkAvailable(item);
                Singleton<PlayerInfo>.instance.PlayerItem[item_name] = Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(item_name) ? Singleton<PlayerInfo>.instance.PlayerItem[item_name] + 1 : 1;
                setUIButtonReleased(true);
                Singleton<PlayerInfo>.instance.useItemList.Remove(item_name);
            }else {
                // Choosing: a null answer stops here and skips the count change, Item.init and the
                // repaint.
                bool? val = Item.checkAvailable(item);
                if (val == null)
                    return;
                // One item is reserved from the count, so 3 becomes 2; a missing entry is stored
                // as 0. The useItemList entry marks the item as chosen for the stage.
                Singleton<PlayerInfo>.instance.PlayerItem[item_name] = Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey(item_name) ? Singleton<PlayerInfo>.instance.PlayerItem[item_name] - 1 : 0;
                setUIButtonReleased(false);
                Singleton<PlayerInfo>.instance.useItemList [item_name] = 1;
            }
        }
        // Shared item state is refreshed first; then this slot is repainted from the updated
        // counts.
        Item.init();
        setInitUI();
    }

    /// <summary>
    /// Picks the slot layout from the current counts. Outside the tutorial case, item_name must be
    /// a key of PlayerItem, and for the priced layout also of ItemPrice.
    /// </summary>
    public void setInitUI() {
        if (StageEngine.stage.HasValue && !PlayerPrefs.HasKey("Tutorial_Stage_" + StageEngine.stage.Value) && GamePlay.mode == CommonConfig.SAGA_MODE && CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(StageEngine.stage.Value)) {
            itemTutorials = CommonConfig.TUTORIAL_STAGE_ITEM[StageEngine.stage.Value];
            // Each list entry checked before a match sets the priced layout. A match then writes
            // the count and "Free" and stops the loop. With no match, the slot ends up priced.
            for (int i = 0; i < itemTutorials.Length; i++) {
                if (itemTutorials [i] == item_name) {
                    lbItemUse.Text = Singleton<PlayerInfo>.instance.PlayerItem [item_name].ToString ();          
                    lbPrice.Text = "Free";
                    break;
                }
                setUIUserHasItem(false);
                lbPrice.Text = Singleton<PlayerInfo>.instance.ItemPrice[item_name].ToString();
            }
        }else if(Singleton<PlayerInfo>.instance.PlayerItem[item_name] <= 0) {
            setUIUserHasItem(false);
            lbPrice.Text = Singleton<PlayerInfo>.instance.ItemPrice[item_name].ToString();
        }else {
            // Owned: the remaining count is shown, with "Use" in place of a price.
            setUIUserHasItem(true);
            lbItemUse.Text = Singleton<PlayerInfo>.instance.PlayerItem[item_name].ToString();          
            lbPrice.Text = "Use";
        }     
    }
    /// <summary>
    /// Grays the slot to half opacity and stops it from taking input.
    /// </summary>
    public void setDisableItem ()
    {
        _slicedSprite.IsInteractive = false;
        _slicedSprite.Opacity = 0.5f;
    }
    public void setEnableItem ()
    {
        _slicedSprite.IsInteractive = true;
        _slicedSprite.Opacity = 1f;
    }
    /// <summary>
    /// Locking shows the lock panel, stops the sprite from sending signal events and hides the use
    /// background. Unlocking rebuilds the layout from the owned count, as setInitUI does.
    /// </summary>
    public void setLockItem(bool status){
        isLock = status;
        lockPanel.IsVisible = status;
        _slicedSprite.AllowSignalEvents = !status;
        if (status) {
            setUIUserHasItem(false);
            bgItemUse.IsVisible = false;
        }else if(Singleton<PlayerInfo>.instance.PlayerItem[item_name] <= 0) {
            setUIUserHasItem(false);
            bgItemUse.IsVisible = false;
        }else {
            setUIUserHasItem(true);
            bgItemUse.IsVisible = true;
        }
    }
    public void setUILayout(){
        // A starting count of 3 reads "x3", and the icon sprite is "item-" followed by the name.
        // The ribbon shows only for popular or recommended items, with white text for recommended
        // ones.
        itemCountLabel.Text = "x" + CommonConfig.ITEM_INIT_COUNT[item_name];
        itemIcon.SpriteName = "item-" + item_name;
        bgSpacialItem.IsVisible = true;

        if (itemPopularType == CommonConfig.ITEM_TYPE_POPULAR) {
            bgSpacialItem.SpriteName = "popular";
            nameSpacialLabel.Text = CommonConfig.ITEM_POPULAR_NAME[CommonConfig.ITEM_TYPE_POPULAR];
        }else if (itemPopularType == CommonConfig.ITEM_TYPE_RECOMMEND) {
            bgSpacialItem.SpriteName = "recommend";
            nameSpacialLabel.Text = CommonConfig.ITEM_POPULAR_NAME[CommonConfig.ITEM_TYPE_RECOMMEND];
            nameSpacialLabel.Color = Color.white;
        }else {
            bgSpacialItem.IsVisible = false;
        }
    }
    /// <summary>
    /// Owned items show bgItemUse and bgAmount2; all others show bgAmount alone.
    /// </summary>
    private void setUIUserHasItem(bool hasItem){
        if (hasItem) {
            bgItemUse.IsVisible = true;
            bgAmount.IsVisible = false;
            bgAmount2.IsVisible = true;
        }else {
            bgItemUse.IsVisible = false;
            bgAmount.IsVisible = true;
            bgAmount2.IsVisible = false;
        }
    }

    /// <summary>
    /// true selects the plain sprite, false the "-push" one. A class other than A, B or C leaves the
    /// sprite unchanged.
    /// </summary>
    private void setUIButtonReleased (bool released)
    {
        if (released) {
            if (item_class.Equals("A")) {
                _slicedSprite.SpriteName = "item-btn";
            }else if(item_class.Equals("B")) {
                _slicedSprite.SpriteName = "item-btnB";
            }else if(item_class.Equals("C")) {
                _slicedSprite.SpriteName = "item-btnC";
            }
        }else {
            if (item_class.Equals("A")) {
                _slicedSprite.SpriteName = "item-btn-push";
            }else if(item_class.Equals("B")) {
                _slicedSprite.SpriteName = "item-btnB-push";
            }else if(item_class.Equals("C")) {
                _slicedSprite.SpriteName = "item-btnC-push";
            }
        }
    }
}
