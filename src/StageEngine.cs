/*
 * Fetches stage and saga-map data from the game server and parses the SimpleJSON replies into
 * static state that gameplay and map screens read. These include GamePlay's spawn, obstacle and
 * criteria lists, the current stage and zone ids, star conditions, per-stage achievements, the
 * stage and zone lists, rewards and a ticket countdown. Each public request stores its caller's
 * callback in a field and starts a ServerEngine.PostData coroutine. The matching private handler
 * parses the reply and then invokes the stored callback. Because the callback lives in one field
 * per request kind, overlapping requests of one kind all report to the callback stored last.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using SmartLocalization;

public class StageEngine : Singleton<StageEngine> {

    public delegate void CallbackComplete(List<Stage> stageList, List<Zone> zoneList, List<Reward> itemRewardList = null);
    public delegate void Callback();
    public delegate void HelpFriendListCallback(List<HelpFriendInfo> helpFriendInfoList);

    public static List<Stage> stageList; //stores the inital stage list
    public static List<Reward> itemRewardList; //stores the reward list
    public static string stageDescription = string.Empty; //the stage description used in the unlock popup

    /// <summary>
    /// Rebuilt empty by retrieveStageList and filled by its response handler, then handed to the
    /// stage list callback.
    /// </summary>
    private List<Zone> zoneList;

    public CallbackComplete retrieveStageListCallback;
    public Callback retrieveStageCallback;
    public Callback unlockCallback;
    public static int? stage = null; //current stage id
    public static int? zone = null; //current zone id
    public static int currentStage = 0;
    /// <summary>
    /// Copied from the "isUnlock" flag of the most recent stage response.
    /// </summary>
    public static bool isUnlock = false;
    public static bool isNeedAutoStart = false;
    /// <summary>
    /// Maps a stage id to the achievements parsed from that stage's stage_reward group. The whole
    /// dictionary is rebuilt on each stage response.
    /// </summary>
    public static Dictionary<int, List<Achievement>> stageAchievementDictionary;
    public static List<StarCondition> starConditionList;
    public static List<HelpFriendInfo> helpFriendInfoList;

    SmartLocalization.LanguageManager languageManager;

    /// <summary>
    /// Set from the server's time_left on each stage list response and lowered by Time.deltaTime
    /// every frame, so it is in seconds. It is not clamped and goes negative once it runs out.
    /// </summary>
    public static float ticketTimer = 0.0f;
    public void Update() {
        ticketTimer -= Time.deltaTime;
    }

    private HelpFriendListCallback helpFriendListCallback;

    /// <summary>
    /// Posts stage_id. RetrieveStageCallbackMethod then fills the GamePlay statics before calling
    /// the stored callback.
    /// </summary>
    public void retrieveStage(int stage_id, Callback callback = null) { //sending the stage id and getting the stage data
        WWWForm form = new WWWForm();
        form.AddField("stage_id", stage_id);
        retrieveStageCallback = callback;

        string url = CommonConfig.API_URL + "route=game/stage";
        StartCoroutine(ServerEngine.PostData(url, form, RetrieveStageCallbackMethod));
    }

    /// <summary>
    /// The response body is ignored: UnlockCallback only invokes the stored callback, if any.
    /// </summary>
    public void unlockZone(int zone_id, Callback callback = null) {
        WWWForm form = new WWWForm();
        form.AddField("zone_id", zone_id);
        unlockCallback = callback;

        string url = CommonConfig.API_URL + "route=game/zone/unlock";
        StartCoroutine(ServerEngine.PostData(url, form, UnlockCallback));
    }

    public void UnlockCallback(JSONNode data) {
        if (unlockCallback != null) {
            unlockCallback();
        }
    }

    /// <summary>
    /// The static lists are replaced with empty ones before the request is sent, so anything
    /// reading them before the response arrives sees empty lists.
    /// </summary>
    public void retrieveStageList(CallbackComplete callback = null) { // this refreshes the stage list and gets the item reward
        stageList = new List<Stage>();
        zoneList = new List<Zone>();
        itemRewardList = new List<Reward>();
        WWWForm form = new WWWForm();
        retrieveStageListCallback = callback;
        var url = CommonConfig.API_URL + "route=game/stage/getstage";
        StartCoroutine(ServerEngine.PostData(url, form, RetrieveStageListCallbackMethod));
    }

    /// <summary>
    /// Only the spawn, goal and fail lists are cleared; obstacleList, the countdowns and the stage
    /// and zone ids keep their values.
    /// </summary>
    public void ClearStageInfo() {
        GamePlay.spawnTileList = null;
        GamePlay.goalCriteriaList = null;
        GamePlay.failCriteriaList = null;
    }

    private void RetrieveStageCallbackMethod(JSONNode data) {//retrieves stage data 
        if (data != null) {
            JSONNode resultNode = data["results"].AsObject;

            JSONNode stageInfo = resultNode["stage_info"].AsObject;

            JSONArray spawnInfoNode = resultNode["spawn_info"].AsArray;

            JSONArray obstacleInfoNode = resultNode["obstacle_info"].AsArray;

            JSONArray goalCriteriaNode = resultNode["goal_criteria"].AsArray;

            JSONArray failCriteriaNode = resultNode["fail_criteria"].AsArray;

            JSONArray stageRewardNode = resultNode["stage_reward"].AsArray;

            // Countdown, board size and the stage and zone ids come from stage_info. The ids are
            // stored in the nullable statics, which stay null until a stage response arrives.
            GamePlay.initialCountdown = stageInfo["countdown"].AsFloat;
            GamePlay.initialSize = stageInfo["size"].AsInt;
            stage = stageInfo["stage_id"].AsInt;
            zone = stageInfo["zone_id"].AsInt;
            isUnlock = resultNode["isUnlock"].AsBool;

            // Spawn entries must arrive grouped by turn: a change of turn stores the collected
            // list under the previous turn. Turns 1,1,2 give {1:[a,b], 2:[c]}. currentTurn starts
            // at 0, so leading turn-0 entries are stored under key 0. A turn that reappears later,
            // such as 1,2,1, makes Dictionary.Add throw on the duplicate key.
            int currentTurn = 0;
            GamePlay.spawnTileList = new Dictionary<int, List<TileProperty>>();
            List<TileProperty> spawnTiles = new List<TileProperty>();

            foreach (JSONNode spawnTile in spawnInfoNode) {
                if (spawnTile["turn"].AsInt != currentTurn) {
                    if (spawnTiles.Count > 0) {
                        GamePlay.spawnTileList.Add(currentTurn, spawnTiles);
                    }

                    currentTurn = spawnTile["turn"].AsInt;
                    spawnTiles = new List<TileProperty>();
                }

                int type = spawnTile["type"].AsInt;
                int value = spawnTile["value"].AsInt;
                // age stays null unless the field is positive, so a zero or negative age means the
                // tile has no age.
                int? age = null;
                if (spawnTile["age"].AsInt > 0) {
                    age = spawnTile["age"].AsInt;
                }
                int positionX = spawnTile["position_x"].AsInt;
                int positionY = spawnTile["position_y"].AsInt;
                spawnTiles.Add(new TileProperty(type, value, new Position(positionX, positionY), age));
            }

            // Flushes the final turn's tiles, which the loop only stores when a later turn starts.
            if (spawnTiles.Count > 0) {
                GamePlay.spawnTileList.Add(currentTurn, spawnTiles);
            }

            GamePlay.obstacleList = new List<Obstacle>();
            foreach (JSONNode obstacle in obstacleInfoNode) {
                int typeId = obstacle["type_id"].AsInt;
                string target = obstacle["target"].Value;
                float probability = obstacle["probability"].AsFloat;

                GamePlay.obstacleList.Add(new Obstacle(typeId, target, probability));
            }

            GamePlay.goalCriteriaList = new List<CriteriaFunction>();
            // Goal descriptions are joined with ", ", so "A" and "B" give "A, B". Achievement
            // objectives are appended further down, each with a leading space.
            stageDescription = string.Empty;
            List<string> descriptionList = new List<string>();
            foreach (JSONNode goalCriteria in goalCriteriaNode) {
                JSONArray parameter = goalCriteria["parameter"].AsArray;
                string[] para = new string[parameter.Count];

                int i = 0;
                // Parameter values are copied in server order; CriteriaFunction receives them as
                // strings.
                foreach (JSONNode node in parameter) {
                    para[i++] = node.Value;
                }

                GamePlay.goalCriteriaList.Add(new CriteriaFunction(goalCriteria["name"].Value, para));
                descriptionList.Add(goalCriteria["description"].Value);
            }
            stageDescription = string.Join(", ", descriptionList.ToArray());

            GamePlay.failCriteriaList = new List<CriteriaFunction>();
            foreach (JSONNode failCriteria in failCriteriaNode) {
                JSONArray parameter = failCriteria["parameter"].AsArray;
                string[] para = new string[parameter.Count];
                int i = 0;
                foreach (JSONNode node in parameter) {
                    para[i++] = node.Value;
                }

                GamePlay.failCriteriaList.Add(new CriteriaFunction(failCriteria["name"].Value, para));
            }

            // Resets the move countdown to 0 for every newly loaded stage.
            GamePlay.initialMoveCountdown = 0;

            stageAchievementDictionary = new Dictionary<int, List<Achievement>>();
            starConditionList = new List<StarCondition>();

            // Each stage_reward element must itself be a JSON array. It holds "achievement"
            // entries and "stage" entries that carry the stage id and an optional star
            // condition with the stars it earns.
            foreach (JSONArray starDataArray in stageRewardNode) {
                // Collects this group's achievement entries so they can be converted together once
                // the group's stage id is known.
                JSONArray achievementArray = new JSONArray();
                int? stage_id = null;

                foreach (JSONNode starCondtion in starDataArray) {
                    if (starCondtion["object_name"].Value == "achievement") {
                        achievementArray.Add(starCondtion);
                    } else if (starCondtion["object_name"].Value == "stage") {
                        stage_id = starCondtion["object_value"].AsInt;

                        JSONClass condition = starCondtion["condition"].AsObject;
                        if (condition != null) {
                            string type = condition["type"].Value;
                            float value = condition["value"].AsFloat;
                            int direction = condition["direction"].AsInt;
                            bool inclusive = condition["inclusive"].AsBool;
                            if (stage_id.HasValue) {
                                // Each star condition stores the star count it awards, plus a
                                // type, threshold value, direction and an inclusive flag. It is
                                // appended to one flat list for the stage, not keyed by group.
                                starConditionList.Add(new StarCondition(condition["star"].AsInt, type, value, direction, inclusive));
                            }
                        }
                    }
                }

                // A group with no "stage" entry is dropped. The same stage id in two groups makes
                // Dictionary.Add throw.
                if (stage_id.HasValue) {
                    stageAchievementDictionary.Add(stage_id.Value, AchievementEngine.getAchievementList(achievementArray));
                }
            }

            // For each stage with achievements, the first achievement supplies the objective text.
            // When its description is the literal string "null", its title with an upper-cased
            // first letter is used instead. The text is put into the localized
            // "Unlock_Popup_Objective" template in the player's current language.
            foreach (int s in stageAchievementDictionary.Keys) {
                if (stageAchievementDictionary[s].Count > 0) {
                    languageManager = LanguageManager.Instance;
					languageManager.ChangeLanguage(PlayerInfo.SmartLocalizationCurrentLanguage);
                    string description = !stageAchievementDictionary[s][0].description.Equals("null") ? stageAchievementDictionary[s][0].description : UppercaseFirst(stageAchievementDictionary[s][0].title);
                    stageDescription += " " + string.Format(languageManager.GetTextValue("Unlock_Popup_Objective"), description);
                }
            }
        }
        // The stored callback runs after parsing and also when data is null, in which case the
        // statics keep their earlier values.
        if (retrieveStageCallback != null) {
            retrieveStageCallback();
        }
    }

    /// <summary>
    /// Posts an empty form. setHelpFriendData turns the reply into HelpFriendInfo entries for the
    /// stored callback.
    /// </summary>
    public void retrieveHelpFriendList(HelpFriendListCallback helpFriendListCallback) {

        WWWForm form = new WWWForm();
        this.helpFriendListCallback = helpFriendListCallback;
        string url = CommonConfig.API_URL + "route=game/score/getStuckFriendStage";
        StartCoroutine(ServerEngine.PostData(url, form, setHelpFriendData));
    }

    private void setHelpFriendData(JSONNode data) {
        // A fresh local list is built and handed to the callback, so the callback gets an empty
        // list when data or its "result" array is missing.
        List<HelpFriendInfo> helpFriendInfoList = new List<HelpFriendInfo>();

        if (data != null) {
            JSONArray results = data["result"].AsArray;
            if (results != null) {
                foreach (JSONNode result in results) {
                    string customer_id = result["customer_id"].Value;
                    string fb_id = result["fb_id"].Value;
                    string customerName = result["name"].Value;
                    string stage_id = result["stage_id"].Value;
                    string star = result["star"].Value;
                    string duration = result["duration"].Value;
                    string image = result["image"].Value;
                    string level = result["level"].Value;
                    string item_name = result["item_name"].Value;

                    helpFriendInfoList.Add(new HelpFriendInfo(customer_id, fb_id, customerName, stage_id, star, duration, image, level, item_name));
                }
            }
        }
        if (helpFriendListCallback != null) {
            helpFriendListCallback(helpFriendInfoList);
        }
    }
    private void RetrieveStageListCallbackMethod(JSONNode data) {//retrieves the stage from server for SAGAMAP
        if (data != null) {
            // Stages come from results.stages. Reward items come from results.item.item, and the
            // ticket time_left comes from the results.item object itself.
            JSONArray stageArray = data["results"]["stages"].AsArray;
            JSONArray item = data["results"]["item"]["item"].AsArray;
            JSONNode ticketNode = data["results"]["item"].AsObject;

            if (ticketNode != null) {
                ticketTimer = ticketNode["time_left"].AsFloat;
            }

            if (item != null) {
                // Replaces the empty reward list that retrieveStageList set up.
                itemRewardList = ItemEngine.getItemRewardList(item);
            }

            if (stageArray != null) {

                foreach (JSONNode stage in stageArray) {
                    int stage_id = stage["stage_id"].AsInt;
                    int zone_id = stage["zone_id"].AsInt;
                    string description = stage["description"].Value;
                    int star = stage["star"].AsInt;
                    bool hasStage = stage["hasStage"].AsBool;
                    Player helpPlayer = null;
                    List<Player> friends = new List<Player>();

                    // A help player is stored only when the stage's player object has a
                    // customer_id. Friends without a customer_id are skipped the same way below.
                    // Names, ids and image are passed through SimpleJSON's string conversion, and
                    // the last argument is 0.
                    if (stage["player"]["customer_id"] != null) { // store player data for help
                        helpPlayer = new Player(stage["player"]["fb_id"], stage["player"]["customer_id"].AsInt, stage["player"]["firstname"], stage["player"]["lastname"], stage["player"]["image"], 0);
                    }

                    foreach (JSONNode friend in stage["friends"].AsArray) {
                        if (friend["customer_id"] != null) { // store friend data for help friend
                            friends.Add(new Player(friend["fb_id"], friend["customer_id"].AsInt, friend["firstname"], friend["lastname"], friend["image"], 0));
                        }
                    }

                    stageList.Add(new Stage(stage_id, zone_id, description, hasStage, star, helpPlayer, friends));
                }
            }

            JSONArray zoneArray = data["results"]["zone"].AsArray;

            if (zoneArray != null) {

                // Each zone's "condition" is an array of groups, and each group must itself be a
                // JSON array of conditions. Each condition carries isComplete and a list of unlock
                // entries, which become Unlock objects.
                foreach (JSONNode zone in zoneArray) {

                    int zone_id = zone["zone_id"].AsInt;
                    string description = zone["description"].Value;
                    bool hasZone = zone["hasZone"].AsBool;
                    int stages = zone["stages"].AsInt;

                    List<UnLockConditionGroup> unLockConditionGroupList = new List<UnLockConditionGroup>();

                    JSONArray conditionGroupArray = zone["condition"].AsArray;

                    foreach (JSONArray conditionGroupObject in conditionGroupArray) {
                        List<UnLockCondition> unLockConditions = new List<UnLockCondition>();
                        foreach (JSONNode condition in conditionGroupObject) {
                            if (condition != null) {
                                List<Unlock> unlockList = new List<Unlock>();
                                foreach (JSONNode unlockObject in condition["unlock"].AsArray) {
                                    if (unlockObject != null) {
                                        unlockList.Add(new Unlock(unlockObject["image"], unlockObject["type"], unlockObject["ofStar"].AsInt, unlockObject["star"].AsInt, unlockObject["name"]));
                                    }
                                }
                                unLockConditions.Add(new UnLockCondition(condition["isComplete"].AsBool, unlockList));
                            }
                        }

                        unLockConditionGroupList.Add(new UnLockConditionGroup(unLockConditions));
                    }

                    zoneList.Add(new Zone(zone_id, description, hasZone, stages, unLockConditionGroupList));

                }
            }
            // The callback receives the static lists themselves, not copies, so later requests
            // change what the caller holds.
            if (retrieveStageListCallback != null)
                retrieveStageListCallback(stageList, zoneList, itemRewardList);
        }
    }

    /// <summary>
    /// Upper-cases only the first character: "apple pie" gives "Apple pie". Null or empty input
    /// gives an empty string.
    /// </summary>
    public static string UppercaseFirst(string s) {
        if (string.IsNullOrEmpty(s)) {
            return string.Empty;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }
}

/// <summary>
/// Holds one star rule from a stage_reward condition: the stars it grants, and the type, value,
/// direction and inclusive flag that describe the threshold.
/// </summary>
public class StarCondition {
    public int star;
    public string type;
    public float value;
    public int direction;
    public bool inclusive;

    public StarCondition(int star, string type, float value, int direction, bool inclusive) {
        this.star = star;
        this.type = type;
        this.value = value;
        this.direction = direction;
        this.inclusive = inclusive;
    }
}
