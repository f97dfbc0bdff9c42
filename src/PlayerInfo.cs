/*
 * Holds player state as a Singleton: item counts, prices, types and descriptions, level info,
 * rewards and a one-shot level-up reward. It also offers static login, language and player data
 * that can be read without the instance. Dictionary properties hand out and replace the stored
 * references directly, so callers edit the shared dictionaries in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfo : Singleton<PlayerInfo> {
    private LevelReward levelReward = null;
    private int total_lose;
    private Dictionary<string, int> playerItem = new Dictionary<string, int>();
    private Dictionary<string, int> itemPrice = new Dictionary<string, int>();
    private Dictionary<string, string> itemDescription = new Dictionary<string, string>();
    private Dictionary<string, int> itemType = new Dictionary<string, int>();
    private Dictionary<string, int> levelInfo = new Dictionary<string, int>(); //contains item_name (stock) and data pair
    private Dictionary<string, int> toLevelInfo = new Dictionary<string, int>(); //contains item_name (stock) and data pair
    public Dictionary<string, List<Reward>> rewardDictionary = new Dictionary<string, List<Reward>>();
    public Dictionary<string, int> useItemList = new Dictionary<string, int>();
    /// <summary>
    /// Static, so one Player object is shared by every caller, whichever PlayerInfo instance
    /// exists.
    /// </summary>
    public static Player player = new Player();

    // Total Lose
    public int totalLose {
        get {
            return total_lose;
        }
        set {
            total_lose = value;
        }
    }

    // IsLoggedIn
    public static bool IsLoggedIn {
        get {
            // True when either the guest login or the Facebook SDK reports a logged-in user.
            return GuestConnect.IsLoggedIn || FB.IsLoggedIn;
        }
    }
    public static string CurrentLanguage {
        get {
            // Empty string when no language has been saved under DEFAULT_LANGUAGE.
            return PlayerPrefs.HasKey("DEFAULT_LANGUAGE") == false ? string.Empty : PlayerPrefs.GetString("DEFAULT_LANGUAGE");
        }
    }

    public static string SmartLocalizationCurrentLanguage {
        get {
            // Maps the saved code to a SmartLocalization code. No saved value means "en", a key
            // found in LANGUAGES_SMART_LOCALIZAION is replaced by its value, and an unmatched code
            // is returned unchanged.
            string prefLanguage = CurrentLanguage.Equals(string.Empty) ? "en" : CurrentLanguage;
            foreach (KeyValuePair<string, string> pair in CommonConfig.LANGUAGES_SMART_LOCALIZAION) {
                if (prefLanguage.Equals(pair.Key)) {
                    prefLanguage = pair.Value;
                    break;
                }
            }
            return prefLanguage;
        }
    }

    
    // Level up
    public LevelReward LevelUp {
        get {
            // Reading takes the pending reward and clears it, so a second read returns null until
            // a new reward is set.
            LevelReward previous = levelReward;
            levelReward = null;
            return previous;
        }
        set {
            levelReward = value;
        }
    }

    /**
     * Dictionary level info
     * contains item_name (stock) and data pair
     */
    public Dictionary<string, int> LevelInfo {
        get {
            return levelInfo;
        }
        set {
            levelInfo = value;
        }
    }

    /**
     * Dictionary to levelreward info
     * contains item_name (stock) and data pair
     */ 
    public Dictionary<string, int> ToLevelInfo {
        get {
            return toLevelInfo;
        }
        set {
            toLevelInfo = value;
        }
    }

    /**
     * Clear level info
     */
    public void ClearLevelInfo() {
        // New dictionaries replace the old ones, so references taken earlier through LevelInfo or
        // ToLevelInfo keep the old data.
        levelInfo = new Dictionary<string, int>();
        toLevelInfo = new Dictionary<string, int>();
    }

    /**
     * Dictionary of player free item with count
     */
    public Dictionary<string, int> PlayerItem {
        get {
            return playerItem;
        }
        set {
            // The setter stores the caller's dictionary itself, so later changes made by the
            // caller show up here.
            playerItem = value;
        }
    }

    /**
     * Dictionary of item price
     */
    public Dictionary<string, int> ItemPrice {
        get {
            return itemPrice;
        }
        set {
            itemPrice = value;
        }
    }

    /**
     * Dictionary of item type
     */
    public Dictionary<string, int> ItemType {
        get {
            return itemType;
        }
        set {
            itemType = value;
        }
    }

    /**
     * Dictionary of item description
     */
    public Dictionary<string, string> ItemDescription {
        get {
            return itemDescription;
        }
        set {
            itemDescription = value;
        }
    }
}
