/*
 * Records gameplay analytics and paces interstitial ads for the game. RegisterSession must run
 * first. It stamps the session start time and fills the tutorial step maps. One frame later,
 * sessionStarted marks the session as started, raises the stored session count and starts
 * getParams, which two seconds after that loads the ad frequencies and tuning values. Gameplay
 * code then calls the SendEvent methods, which read stage and mode state from StageEngine,
 * GamePlay and PlayerInfo, keep counters and once-only flags in PlayerPrefs, and pass events to
 * the DeltaDNA SDK through sendEvent or deltaDANSendEventNameAndeParam. Ads flow from the static
 * checkAds code through CheckAdsEvent, showAdWithZone and showAds, which depend on the values that
 * delayed step sets.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DeltaDNA;
using SmartLocalization;
using System.Linq;

/// <summary>
/// The event, parameter and variable strings below are sent verbatim as analytics names, and
/// several also serve as PlayerPrefs keys (for example EVENT_FIRST_PURCHASE, VAR_SESSIONS,
/// VAR_OUT_OF_HEART, EVENT_FRUITS_UNLOCKED), so changing a value changes both the reported data and
/// which stored flags and counters an existing install finds.
/// </summary>
public class TrackController : Singleton<TrackController> {
	//event
	public static string[] ITEM_LIST_NAME = new string[] { "undo", "smash", "swap", "x2", "fix", "fly", "expx2", "4-8" };
	/// <summary>
	/// Only sessionStarted sets this to true. While it is false, the step, fruit and booster
	/// counters, the saga start events and showAdWithZone skip their work, so calls made before the
	/// session coroutine has run are not recorded.
	/// </summary>
	public static bool IS_FUSEBOX_START_SESSION = false;
	public const string PARAM_DOWNLOAD_START = "01. Game launched - download started";
	public const string PARAM_DOWNLOAD_FINISH = "02. Download of assets finished";
	public const string PARAM_SAGA_START = "03. Saga mode started";

	/// <summary>
	/// Parameter under which the first-session tutorial step names from the setDictionary maps are
	/// reported with EVENT_FIRST_SESSION.
	/// </summary>
	public const string PARAM_STEP = "Steps";
	public const string PARAM_LOGIN = "Login";
	public const string PARAM_GUEST = "Guest";
	public const string PARAM_FACEBOOK = "Facebook";
	public const string PARAM_NUM_FRI_INVITE = "Number of friends invited";

	//PARAM
	public const string PARAM_STAGE_ID = "Stage ID";
	public const string PARAM_NUM_OF_FRIENDS = "Number of friends";
	public const string PARAM_NUM_OF_HEARTS = "Number of hearts";
	public const string PARAM_ISLAND_ID = "Island ID";
	public const string PARAM_LEVEL = "Level";
	public const string PARAM_FRUIT_VALUE = "Fruit Value";
	public const string PARAM_GEMS_REWARD = "Gems Reward";
	public const string PARAM_NUMBER_OF_TIMES = "Number of times";
	public const string PARAM_REWARD = "Reward";
	public const string PARAM_NUMBER_OF_TICKETS = "Number of tickets";
	public const string PARAM_NAME_OF_BOOSTER = "Name of the Booster";
	public const string PARAM_TOTAL = "Total";
	public const string PARAM_BOOSTER_NAME = "Booster name";
	public const string PARAM_IAP_NAME = "IAP name";
	public const string PARAM_ITEM_NAME = "Item name";
	public const string PARAM_MODE = "Mode";

	//EVENT
	public const string EVENT_FIRST_SESSION = "First session";
	public const string EVENT_FIRST_LOGIN = "First login";
	public const string EVENT_FIRST_SESSION_INVITE = "First session - invites";
	public const string EVENT_STAGE_START_UNIQUE = "Stage started unique";
	public const string EVENT_STAGE_FINISH_UNIQUE = "Stage finished unique";
	public const string EVENT_INVITE_FRIENDS = "Invite friends";
	public const string EVENT_SEND_HEARTS = "Send hearts";
	public const string EVENT_FIRST_PURCHASE = "First IAP purchased";
	public const string EVENT_SECOND_PURCHASE = "Second IAP purchased";
	public const string EVENT_FIRST_DIE = "First die";
	public const string EVENT_STAGE_FAILED = "Stage failed";
	public const string EVENT_ISLAND_ID_UNLOCKED = "Island ID unlocked";
	public const string EVENT_STAGE_REPLAY = "Stage replayed";
	public const string EVENT_LEVEL_UP = "Level up";
	public const string EVENT_FRUIT_LIST_REWARD = "Fruit List reward";
	public const string EVENT_FRIEND_REWARD = "Friends reward";
	public const string EVENT_DAILY_REWARD_GEM = "Daily Reward_Gem";
	public const string EVENT_HEARTS_RECEIVED = "Hearts_received";
	public const string EVENT_DAILY_REWARD = "Daily Reward";
	public const string EVENT_TICKETS = "Tickets";
	public const string EVENT_BOOSTERS_BOUGHT = "Boosters bought";
	/// <summary>
	/// Both start with a space because they are appended to an item name, for example "fix" +
	/// EVENT_USED gives "fix used".
	/// </summary>
	public const string EVENT_BOUGHT = " bought";
	public const string EVENT_USED = " used";

	public const string EVENT_EXTRA_HEARTS = "Extra hearts";
	public const string EVENT_REMOVE_LAST_MOVES = "Remove last moves";
	public const string EVENT_BOOSTERS_FROM_GIFTBOX = "Boosters from giftbox";
	public const string EVENT_FRUITS_UNLOCKED = "Fruits unlocked";
	public const string EVENT_X2_IAP = "x2 IAP";
	public const string EVENT_X3_IAP = "x3 IAP";
	public const string EVENT_GIFT_RECEIVED = "Gift received";
	public const string EVENT_TICKETS_RECEIVED = "Tickets received";
	public const string EVENT_MODE_PLAYED = "Mode played";
	public const string EVENT_ENDLESS_FINISHED = "Endless finished";
	public const string EVENT_SURVIVAL_FINISHED = "Survival finished";

	public const string VAR_TIME_SPENT = "Time spent";
	public const string VAR_SESSIONS = "Sessions";
	public const string VAR_SESSION = "Session";
	public const string VAR_BOSSTERS = "Boosters";
	public const string VAR_IAP = "IAP";
	public const string VAR_OUT_OF_HEART = "Out of Hearts";
	public const string VAR_FRIEND = "Friends";
	public const string VAR_GAMEOVER = "Game over";
	public const string VAR_FACEBOOK_FRIEND = "Facebook friends";
	public const string VAR_USED_WINNING_GAME = "used_winning game";
	public const string VAR_USED_THIS_LEVEL = "used_this level";
	public const string VAR_USED_LIFETIME = "used_lifetime";
	public const string VAR_USED_REMOVE_LAST_MOVE = "Remove last moves used";
	public const string VAR_OUT_OF_MOVE = "Out of moves";
	public const string VAR_NO_MORE_FREE_SPACE = "No more free space";
	public const string VAR_OUT_OF_TIME = "Out of time";
	public const string VAR_FOR_MONEY = "For money";
	public const string VAR_MONSTERS = "Monsters";
	public const string VAR_STARS = "Stars";
	public const string VAR_REPLAY_FOR = "Replayed for";
	public const string VAR_HIGHEST_STAGE = "Highest stage";
	public const string VAR_GAMES_PLAYED = "Games played";
	public const string VAR_X2_AND_X3 = "X2 and X3";
	public const string VAR_FAILED_OR_NOT = "Failed or not";
	public const string VAR_STAGE_BOUGHT_FIRST_TIME = "Stage bought first time";
	public const string VAR_FIRST_ONE = "First one";
	public const string VAR_HIGHEST_LEVEL = "Highest level";
	public const string VAR_LEVEL = "Level";
	public const string VAR_GEMS = "Gems";
	public const string VAR_STAGE = "Stage";
	public const string VAR_FULL_CONDITION = "Full condition";
	public const string VAR_X_TIMES_BOUGHT = "x Times bought";
	public const string VAR_SCORE = "Score";

	//param name for chartboost
	const string CHARTBOOST = "chartboost";
	const string ADRALLY = "adrally";
	const string BOTH = "both";

	/// <summary>
	/// Codes for where an ad opportunity arose. They serve as the zone string given to
	/// showAdWithZone and, after int.Parse, as the values CheckAdsEvent compares with the static
	/// checkAds.
	/// </summary>
	public const string SAGA_FINISH              = "1";
	public const string ENDLESS_SURVIVAL_END     = "2";
	public const string SAGA_FAIL                = "3";

	const string ADS_CHARTBOOST_ADRALLY = "ads_chartboost_adrally";
	const string ADS_ENDLESS = "ads_endless";
	const string ADS_GAMEFAILED = "ads_gamefailed";
	const string ADS_GAMEWON = "ads_gamewon";
	string zone;
	/// <summary>
	/// Keys in parameterValue for the countdown override that SendEventGameStart applies to stages
	/// 3 and 7 when present.
	/// </summary>
	public static string SETTING_STAGE_3 = "settings_stage_3";
	public static string SETTING_STAGE_7 = "settings_stage_7";

	/// <summary>
	/// Keys in parameterValue whose string values getParams sets to "3" and "2".
	/// </summary>
	public static string IAP_DISCOUNT_MAX_POPUP = "IAP_discount_maxpopup";
	public static string IAP_DISCOUNT_MOMENT = "IAP_discount_moment";

	string logOutput;
	/// <summary>
	/// Seconds value from getTimeStampNow captured in RegisterSession; first-session step events
	/// report the current time minus this as VAR_TIME_SPENT.
	/// </summary>
	public double timeStampAtFirstTime;
	public int? loseReason;
	/// <summary>
	/// String tuning values keyed by setting name: getParams writes the IAP discount entries and
	/// EngageDeltaDNAGameStart writes per-stage level-design groups. SendEventGameStart reads
	/// countdowns and design groups from here and treats a missing key as no setting.
	/// </summary>
	public Dictionary<string, string> parameterValue = new Dictionary<string, string>();
	/// <summary>
	/// Pending ad opportunity code: 0 means none, and 1, 2 and 3 match SAGA_FINISH,
	/// ENDLESS_SURVIVAL_END and SAGA_FAIL. CheckAdsEvent consumes it and resets it to 0 on every
	/// call.
	/// </summary>
	public static int checkAds = 0;

	/// <summary>
	/// Ad network choice and per-zone frequencies. They stay null or 0 until getParams runs, and a
	/// frequency of 0 shuts that zone off in showAdWithZone.
	/// </summary>
	string ads_chartboost_adrally;
	int ads_endless;
	int ads_gamefailed;
	int ads_gamewon;
	/// <summary>
	/// Ad opportunities seen per zone during this run, starting at 0 and not persisted;
	/// showAdWithZone shows an ad when the count is a multiple of the zone frequency.
	/// </summary>
	int ads_endless_count = 0;
	int ads_gamefailed_count = 0;
	int ads_gamewon_count = 0;


	//booster
	public Dictionary<string, int> useItemList = new Dictionary<string, int>();
	public string boosterName;

	/// <summary>
	/// Stage-number-to-step-name maps filled by setDictionary. Only stages 1 to 5 have entries, and
	/// some maps cover fewer stages, so lookups for other stages must check ContainsKey first.
	/// </summary>
	public Dictionary<int, string> eventFinishDictionary = new Dictionary<int, string>();
	public Dictionary<int, string> eventFinishGameOverDictionary = new Dictionary<int, string>();
	public Dictionary<int, string> eventFailDictionary = new Dictionary<int, string>();
	/// <summary>
	/// Keyed by the stage number followed by the swipe direction as text; for example stage 1 with
	/// direction 3 gives "13", the same key SendEventMove builds. The step names also serve as
	/// PlayerPrefs keys that mark a step as already sent.
	/// </summary>
	public Dictionary<string, string> eventSwipeDictionary = new Dictionary<string, string>();
	public Dictionary<int, string> eventStageStartDictionary = new Dictionary<int, string>();
	public Dictionary<int, string> eventMessageBoxClickDictionary = new Dictionary<int, string>();
	public Dictionary<int, string> eventStageStartClickDictionary = new Dictionary<int, string>();

	//heart
	public int sendHeartCount;
	public int receiveHeartCount;


	/// <summary>
	/// Called from RegisterSession before the session coroutine starts. Assigning by index
	/// overwrites existing entries, so a repeat call leaves the same contents.
	/// </summary>
	void setDictionary(){
		//stage finished 14a
		eventFinishDictionary [1] = "14a. Stage 1 finished";
		eventFinishDictionary [2] = "17a. Stage 2 finished";
		eventFinishDictionary [3] = "20a. Stage 3 finished";
		eventFinishDictionary [4] = "28a. Stage 4 finished";
		eventFinishDictionary [5] = "35a. Stage 5 finished";

		eventFinishGameOverDictionary[1] = "14a. Stage 1 finishedGame over";
		eventFinishGameOverDictionary[2] = "17a. Stage 2 finishedGame over";
		eventFinishGameOverDictionary[3] = "20a. Stage 3 finishedGame over";
		eventFinishGameOverDictionary[4] = "28a. Stage 4 finishedGame over";
		eventFinishGameOverDictionary[5] = "35a. Stage 5 finishedGame over";

		//stage failed 14b
		eventFailDictionary [1] = "14b. Stage 1 failed";
		eventFailDictionary [2] = "17b. Stage 2 failed";
		eventFailDictionary [3] = "20b. Stage 3 failed";
		eventFailDictionary [4] = "28b. Stage 4 failed";
		eventFailDictionary [5] = "35b. Stage 5 failed";

		//swipe 11-13(stage1) 26-27(stage4)
		eventSwipeDictionary ["10"] = "11. Stage 1 Swipe Up";
		eventSwipeDictionary ["13"] = "12. Stage 1 Swipe Left";
		eventSwipeDictionary ["12"] = "13. Stage 1 Swipe Down";


		eventSwipeDictionary ["40"] = "26. Stage 4 Swipe (up)";
		eventSwipeDictionary ["43"] = "27. Stage 4 Swipe (left)";

		//Stage x Start
		eventStageStartDictionary [1] = "09. Stage 1 started";
		eventStageStartDictionary [2] = "15. Stage 2 started";
		eventStageStartDictionary [3] = "18. Stage 3 started";
		eventStageStartDictionary [4] = "21. Stage 4 started";
		eventStageStartDictionary [5] = "29. Stage 5 started";

		//Stage x Msgbox clicked
		eventMessageBoxClickDictionary [1] = "10. Stage 1 MsgBoxObjective clicked";
		eventMessageBoxClickDictionary [2] = "16. Stage 2 MsgBoxObjective clicked";
		eventMessageBoxClickDictionary [3] = "19. Stage 3 MsgBoxObjective clicked";
		eventMessageBoxClickDictionary [4] = "22. Stage 4 MsgBoxObjective clicked";

		//Stage 4, 5 start button clicked
		eventStageStartClickDictionary [4] = "Stage 4 Start clicked";
		eventStageStartClickDictionary [5] = "32. Stage 5 Start clicked";
	}

	/// <summary>
	/// Turns the pending checkAds code into a showAdWithZone call for the matching zone unless
	/// ADS_ALREADY_BOUGHT is non-zero. PlayerPrefs.GetInt returns 0 for a missing key, so an
	/// install that never set it still gets ads. Codes other than 1, 2 or 3 show nothing.
	/// </summary>
	public static void CheckAdsEvent(){
		if (PlayerPrefs.GetInt ("ADS_ALREADY_BOUGHT") == 0) {
			if (checkAds == int.Parse (TrackController.ENDLESS_SURVIVAL_END)) {
				Singleton<TrackController>.instance.showAdWithZone (TrackController.ENDLESS_SURVIVAL_END);
			} else if (checkAds == int.Parse (TrackController.SAGA_FINISH)) {
				Singleton<TrackController>.instance.showAdWithZone (TrackController.SAGA_FINISH);
			} else if (checkAds == int.Parse (TrackController.SAGA_FAIL)) {
				Singleton<TrackController>.instance.showAdWithZone (TrackController.SAGA_FAIL);
			}
		}
		// The reset runs even when ads are bought, so each code is handled at most once.
		checkAds = 0;
	}
		
	/// <summary>
	/// Starts the DeltaDNA SDK with the bundle version as client version. Test builds also turn on
	/// SDK debug mode and use the test environment key. Until the SDK reports IsInitialised,
	/// deltaDANSendEventNameAndeParam drops events.
	/// </summary>
	public void RegisterDeltaDNA(){
		if (!Config.DELTA_DNA_EVENT) {
			return;
		}
		SDK.Instance.ClientVersion = BundleVersionBindings.BundleVersion;
		if (Config.TEST_MODE) {
			SDK.Instance.Settings.DebugMode = true;
			SDK.Instance.StartSDK( "YOUR_DELTADNA_TEST_ENVIRONMENT_KEY", 
				"http://collect3998fsntw.deltadna.net/collect/api", 
				"http://engage3998fsntw.deltadna.net", 
				DeltaDNA.SDK.AUTO_GENERATED_USER_ID );
                
		} else {
			SDK.Instance.StartSDK("YOUR_DELTADNA_LIVE_ENVIRONMENT_KEY", 
				"http://collect3998fsntw.deltadna.net/collect/api", 
				"http://engage3998fsntw.deltadna.net", 
				DeltaDNA.SDK.AUTO_GENERATED_USER_ID);
		}
	}
	/********************************/
	/*General functions :Fusebox */

	//fusebox actions

	public void RegisterSession (){
		// The session flag only becomes true inside sessionStarted, one frame after the first call
		// here, so it stops repeat starts from then on.
		if (!Config.FUSEBOXX_EVENT) {
			return;
		}         
		if (IS_FUSEBOX_START_SESSION) {
            return;
        }

		// Base time for every VAR_TIME_SPENT value reported by the first-session step events.
		Singleton<TrackController>.instance.timeStampAtFirstTime = Singleton<TrackController>.instance.getTimeStampNow ();
		
		RegisterActions();
		setDictionary ();
		//init fusebox
		if (Config.TEST_MODE) {
			// StartCoroutine by name passes the key as the coroutine's single argument; the
			// coroutine then waits one frame and calls sessionStarted.
			StartCoroutine("startSessionWithAsync", "YOUR_FUSEBOX_TEST_APP_KEY");
		} else {
			StartCoroutine("startSessionWithAsync", "YOUR_FUSEBOX_LIVE_APP_KEY");
		}

	}
	
	//send Event From deltaDNA
	public void deltaDANSendEventNameAndeParam(string eventName, EventBuilder eventParams) {
		// Events go out only when DeltaDNA tracking is on in Config and the SDK has finished
		// initialising; otherwise this method drops them.
		if (!Config.DELTA_DNA_EVENT) {
			return;
		}
		if (SDK.Instance.IsInitialised) {
			SDK.Instance.RecordEvent(eventName,eventParams) ;
		}
	}
	
	/// <summary>
	/// Builds a DeltaDNA event from one optional string parameter and one optional numeric
	/// variable. A null paramName or variableName skips that pair, so passing only eventName sends
	/// a bare event. The value is a float, so callers convert stored ints and time spans.
	/// </summary>
	public void sendEvent( string eventName = null, string paramName = null,string paramValue = null,string variableName = null,float value = 0){
		if (IS_FUSEBOX_START_SESSION) {
		}
		if (Config.DELTA_DNA_EVENT) {
			EventBuilder eventParams = new EventBuilder();
			if (paramName != null) eventParams.AddParam(paramName, paramValue);
			if (variableName != null) eventParams.AddParam(variableName, value);
			deltaDANSendEventNameAndeParam(eventName, eventParams);
		}
	}
	
	
	
	//show ad
	public void showAdWithZone( string zone = null){
		// No ads before sessionStarted. Zones are matched with Contains and tested in the order
		// SAGA_FINISH, ENDLESS_SURVIVAL_END, SAGA_FAIL.
		if (!IS_FUSEBOX_START_SESSION) {
			return;
		}
		this.zone = zone;
		if (zone.Contains(TrackController.SAGA_FINISH)) {
			// The count is tested before it is raised, so the first opportunity in a run (count 0)
			// shows an ad. With ads_gamewon = 3 from getParams, wins 0, 3, 6 and so on qualify.
			// Before getParams the frequency is 0 and nothing shows, though the count still rises.
			if (ads_gamewon > 0 && ads_gamewon_count % ads_gamewon == 0) {
				showAds();
			}
			ads_gamewon_count ++;
		} else if (zone.Contains(TrackController.ENDLESS_SURVIVAL_END)) {
			if (ads_endless > 0 && ads_endless_count % ads_endless == 0) {
				showAds();
			}
			ads_endless_count ++;
		} else if (zone.Contains(TrackController.SAGA_FAIL)) {
			if (ads_gamefailed > 0 && ads_gamefailed_count % ads_gamefailed == 0) {
				showAds();
			}
			ads_gamefailed_count ++;
		}
	}
	
	
	
	/// <summary>
	/// Stored session count, or 1 when none has been saved yet. sessionStarted raises it, so it
	/// reads 1 during an install's first session.
	/// </summary>
	public int getSessionCount(){
		return PlayerPrefs.HasKey (TrackController.VAR_SESSIONS) ? PlayerPrefs.GetInt (TrackController.VAR_SESSIONS) : 1;
	}
	
	void showAds(){
		// No ads during the first session of an install.
		if (getSessionCount () <= 1) {
			return;
		}
		// Network choice comes from getParams. With BOTH, an ad appears only when the sum of the
		// three zone counters is odd; the current zone's counter has not yet been raised at this
		// point. The ADRALLY branch shows nothing.
		if (ads_chartboost_adrally.Contains (CHARTBOOST)) {
			showAdsChartboost ();
		} else if (ads_chartboost_adrally.Contains (ADRALLY)) {
		} else if (ads_chartboost_adrally.Contains (BOTH)
		           && ((ads_endless_count + ads_gamefailed_count + ads_gamewon_count) % 2) == 1) {
			showAdsChartboost ();
		}
	}

    void showAdsChartboost()
    {
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
    }

	/// <summary>
	/// Waits until the end of the current frame before marking the session as started.
	/// </summary>
	IEnumerator startSessionWithAsync(string key){
		yield return new WaitForEndOfFrame ();
		sessionStarted ();
	}
	
	//Register actions
	void RegisterActions(){
		//Notice : Register for all the actions you define
		logOutput += "Actions registered \n";
	}
	
	
	void sessionStartedErrer(int a){
	}
	
	
	
	/// <summary>
	/// Completes the session start. It sets the static flag that enables tracking and ads, saves
	/// the session count, creates the Chartboost prefab and keeps it across scene loads, then
	/// starts getParams.
	/// </summary>
	void sessionStarted(){
		logOutput += "Session started \n";
		IS_FUSEBOX_START_SESSION = true;

		// The first session stores 1; each later one adds 1 to the stored value.
		if (PlayerPrefs.HasKey (VAR_SESSIONS)) {
			PlayerPrefs.SetInt (VAR_SESSIONS, PlayerPrefs.GetInt (VAR_SESSIONS) + 1);
			PlayerPrefs.Save ();
		} else {
			PlayerPrefs.SetInt (VAR_SESSIONS, 1);
			PlayerPrefs.Save ();
		}
		// Loaded from Resources at Prefabs/Chartboost; DontDestroyOnLoad keeps it alive when
		// scenes change.
		GameObject chartboost = Instantiate (Resources.Load ("Prefabs/Chartboost")) as GameObject;
        DontDestroyOnLoad(chartboost);
		StartCoroutine ("getParams");
		
	}
	
	/// <summary>
	/// After a two-second delay, sets the ad network and frequencies used by showAdWithZone and
	/// showAds, and stores the IAP discount settings as strings in parameterValue. Ad opportunities
	/// reported during those two seconds see frequency 0 and show nothing.
	/// </summary>
	IEnumerator getParams(){
		yield return new WaitForSeconds(2f);
		ads_chartboost_adrally = CHARTBOOST;
		ads_endless = 1;
		ads_gamefailed = 2;
		ads_gamewon = 3;

		parameterValue[IAP_DISCOUNT_MAX_POPUP] = "3";
		parameterValue[IAP_DISCOUNT_MOMENT]	= "2";
	}
	
	void adAvailabilityResponse( int isAdAvailable, int hasError )
	{
		// Writes to logOutput only when an ad is reported as available.
		if (isAdAvailable == 1) {
			logOutput += "Ad availability response: isAdAvailable = " + isAdAvailable + ", hasError = " + hasError + "\n";
		}
	}
	
	void adWillClose(){
		logOutput += "AdWillClose \n";
	}
	
	void UnRegisterActions() {
	}

	
	/// <summary>
	/// Reports each tutorial swipe step once per install, in saga mode only. For example, stage 4
	/// with direction 0 forms key "40", which maps to the stage 4 swipe up step. The event carries
	/// the seconds since timeStampAtFirstTime, and the step name is then stored in PlayerPrefs so
	/// that swipe is not sent again. Pairs without a map entry are ignored, and StageEngine.stage
	/// must have a value.
	/// </summary>
	public void SendEventMove(int direction){
		if (IS_FUSEBOX_START_SESSION) {
			if (GamePlay.mode == (int)GamePlay.Mode.SAGA && Singleton<TrackController>.instance.eventSwipeDictionary.ContainsKey(string.Empty + StageEngine.stage.Value + direction)
			    && !PlayerPrefs.HasKey(Singleton<TrackController>.instance.eventSwipeDictionary[string.Empty + StageEngine.stage.Value + direction])) {
				Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_FIRST_SESSION, TrackController.PARAM_STEP, 
				                                               Singleton<TrackController>.instance.eventSwipeDictionary[string.Empty + StageEngine.stage.Value + direction], 
				                                               TrackController.VAR_TIME_SPENT, (float)(Singleton<TrackController>.instance.getTimeStampNow () - Singleton<TrackController>.instance.timeStampAtFirstTime));
				PlayerPrefs.SetInt(Singleton<TrackController>.instance.eventSwipeDictionary[string.Empty + StageEngine.stage.Value + direction], 1);
				PlayerPrefs.Save();
			}
		}
	}
	
	/// <summary>
	/// Counts fruit unlocks for each tile value at or below the highest tile reached, and sends the
	/// unlock events.
	/// </summary>
	public void SendEventFruitUnLock(ScoreManager scoreManager){
		if (IS_FUSEBOX_START_SESSION) {
			// Halves downward from the highest tile; for example 64 gives 64, 32, 16, 8, 4 and 2,
			// and the loop ends once the value drops below 2.
			for(int i = scoreManager.HighestTile; i >= 2 ; i /= 2 ){
				// Values that have a Claim Unlock Fruit key are skipped for unlock counting. The
				// first time a value is seen, its Unlock Fruit counter is created at 0 and a
				// DeltaDNA featureUnlocked event is sent; each later pass adds 1 to that counter
				// without another event.
				if (!PlayerPrefs.HasKey("Claim Unlock Fruit" + i)){
					if (!PlayerPrefs.HasKey("Unlock Fruit" + i)){
						PlayerPrefs.SetInt("Unlock Fruit" + i, 0);
						PlayerPrefs.Save();
						
						if (Config.DELTA_DNA_EVENT) {
							
							// Level and gem balance default to 0 when PlayerInfo lacks the level
							// or gem entry.
							int userLevel = 0;
							if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
								userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
							}
							EventBuilder eventParams = new EventBuilder()
								.AddParam("clientVersion", BundleVersionBindings.BundleVersion)
									.AddParam("userLevel", userLevel)
									.AddParam("featureName", "FRUIT_" + i)
									.AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey("gem")? Singleton<PlayerInfo>.instance.PlayerItem["gem"]:0)
									.AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount)
									.AddParam("featureType", "FRUIT");
							Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("featureUnlocked", eventParams);
						}
					}else{
						PlayerPrefs.SetInt("Unlock Fruit" + i, PlayerPrefs.GetInt("Unlock Fruit" + i) + 1);
						PlayerPrefs.Save();
					}
				}
				// Until the flag below is stored, every tile value in the loop sends its own
				// Fruits unlocked event. The flag is set after the loop, even when the loop ran
				// zero times (for example with a highest tile of 1), so only that first call can
				// send them.
				if (!PlayerPrefs.HasKey (TrackController.EVENT_FRUITS_UNLOCKED)) {
					Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_FRUITS_UNLOCKED, 
					                                               TrackController.PARAM_FRUIT_VALUE, i.ToString (), null, 0);
				}
			}
			if(!PlayerPrefs.HasKey (TrackController.EVENT_FRUITS_UNLOCKED)){
				PlayerPrefs.SetInt (TrackController.EVENT_FRUITS_UNLOCKED, 1);
				PlayerPrefs.Save();
			}
		}
	}
	
	/// <summary>
	/// Records one booster use. The PlayerPrefs tracking branch depends on GamePlay.mode and needs
	/// the session flag. The DeltaDNA itemActioned event at the end is sent whenever DeltaDNA is
	/// on, in any mode.
	/// </summary>
	public void SendEventUseItem(string itemName){
		if (IS_FUSEBOX_START_SESSION && GamePlay.mode == (int)GamePlay.Mode.SAGA) {
			// During the first session only, the first Fix on stage 4 or the first Swap on stage 5
			// sends a tutorial step event. The step name doubles as the PlayerPrefs flag that
			// limits it to once per install. Matching uses Contains, so any item name containing
			// fix or swap counts.
			if (Singleton<TrackController>.instance.getSessionCount () == 1) {
				if (!PlayerPrefs.HasKey ("25. Stage 4 Fix! Used") && StageEngine.stage.Value == 4 && itemName.Contains ("fix")) {		
					Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_FIRST_SESSION, TrackController.PARAM_STEP,
					                                               "25. Stage 4 Fix! Used", TrackController.VAR_TIME_SPENT, 
					                                               (float)(Singleton<TrackController>.instance.getTimeStampNow () - Singleton<TrackController>.instance.timeStampAtFirstTime));
					PlayerPrefs.SetInt ("25. Stage 4 Fix! Used", 1);
					PlayerPrefs.Save ();
				} else if (!PlayerPrefs.HasKey ("35. Stage 5 Swap! Used") && StageEngine.stage.Value == 5 && itemName.Contains ("swap")) {
					Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_FIRST_SESSION, TrackController.PARAM_STEP, 
					                                               "35. Stage 5 Swap! Used", 
					                                               TrackController.VAR_TIME_SPENT, (float)(Singleton<TrackController>.instance.getTimeStampNow () - Singleton<TrackController>.instance.timeStampAtFirstTime));
					PlayerPrefs.SetInt ("35. Stage 5 Swap! Used", 1);
					PlayerPrefs.Save ();
				}
			}
			// Three counters keyed from Stage finished unique: a lifetime total per item across
			// all stages, and per-stage, per-item counts under the this-level and winning-game
			// names, which this method raises by 1 alike. A missing key starts at 1. For example,
			// fix on stage 4 touches keys ending in used_lifetimefix and used_this level4fix.
			PlayerPrefs.SetInt (TrackController.EVENT_STAGE_FINISH_UNIQUE + 
			                    TrackController.VAR_USED_LIFETIME + itemName, 
			                    PlayerPrefs.HasKey (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_LIFETIME + itemName) ? 
			                    PlayerPrefs.GetInt (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_LIFETIME + 
			                                       itemName) + 1 : 1);
			PlayerPrefs.SetInt (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_THIS_LEVEL + 
			                    StageEngine.stage.Value + itemName, 
			                    PlayerPrefs.HasKey (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_THIS_LEVEL + StageEngine.stage.Value + 
			                                       itemName) ? PlayerPrefs.GetInt (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_THIS_LEVEL + 
			                                                                               StageEngine.stage.Value + itemName) + 1 : 1);
			PlayerPrefs.SetInt (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_WINNING_GAME + 
			                    StageEngine.stage.Value + itemName, 
			                    PlayerPrefs.HasKey (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_WINNING_GAME + StageEngine.stage.Value + 
			                                       itemName) ? PlayerPrefs.GetInt (TrackController.EVENT_STAGE_FINISH_UNIQUE + TrackController.VAR_USED_WINNING_GAME + 
			                                                                               StageEngine.stage.Value + itemName) + 1 : 1);
			// Per-stage total under a padded stage ID; for example fix on stage 4 uses key "fix
			// used004". Its new value is sent right after as PARAM_TOTAL.
			PlayerPrefs.SetInt (itemName + TrackController.EVENT_USED + Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.Value.ToString ()), 
			                    PlayerPrefs.HasKey (itemName + TrackController.EVENT_USED + 
			                                        Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.Value.ToString ())) ? 
			                    PlayerPrefs.GetInt (itemName + TrackController.EVENT_USED + 
			                                        Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.Value.ToString ())) + 1 : 1);
			PlayerPrefs.Save ();
			Singleton<TrackController>.instance.sendEvent (itemName + TrackController.EVENT_USED, TrackController.PARAM_STAGE_ID, 
			                                               Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.Value.ToString ()), 
			                                               TrackController.PARAM_TOTAL, 
			                                               PlayerPrefs.GetInt (itemName + TrackController.EVENT_USED + 
			                                                                   Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.Value.ToString ())));
			// Failed or not is 1 when a flag keyed by the item, " used", Failed or not and the
			// unpadded stage number exists, and 0 otherwise. This method only reads that flag.
			if (PlayerPrefs.HasKey (itemName + TrackController.EVENT_USED + TrackController.VAR_FAILED_OR_NOT + StageEngine.stage.Value.ToString ())) {
				Singleton<TrackController>.instance.sendEvent (itemName + TrackController.EVENT_USED, TrackController.PARAM_STAGE_ID,
				                                               Singleton<TrackController>.instance.convertIDFormat (
				                                               StageEngine.stage.Value.ToString ()), TrackController.VAR_FAILED_OR_NOT, 1);
			} else {
				Singleton<TrackController>.instance.sendEvent (itemName + TrackController.EVENT_USED, TrackController.PARAM_STAGE_ID,
				                                               Singleton<TrackController>.instance.convertIDFormat (
				                                               StageEngine.stage.Value.ToString ()), TrackController.VAR_FAILED_OR_NOT, 0);
			}
		} else if (IS_FUSEBOX_START_SESSION && GamePlay.mode == (int)GamePlay.Mode.SURVIVAL) {
			// Survival keeps one lifetime use count per item. The event's Number of times value
			// reads the separate Survival finishedcount key, which this method does not write; it
			// reads 0 while that key is missing.
			PlayerPrefs.SetInt (TrackController.EVENT_SURVIVAL_FINISHED + "count" + itemName + TrackController.EVENT_USED,
			                    PlayerPrefs.HasKey (TrackController.EVENT_SURVIVAL_FINISHED + "count" + itemName +
			                                        TrackController.EVENT_USED) ? PlayerPrefs.GetInt (TrackController.EVENT_SURVIVAL_FINISHED + 
			                                                                                          "count" + itemName + 
			                                                                                          TrackController.EVENT_USED) + 1 : 1);
			PlayerPrefs.Save ();
			Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_SURVIVAL_FINISHED, TrackController.PARAM_NUMBER_OF_TIMES,
			                                               PlayerPrefs.GetInt (TrackController.EVENT_SURVIVAL_FINISHED + 
			                                                                   "count").ToString (), itemName + 
			                                               TrackController.EVENT_USED,
			                                               PlayerPrefs.GetInt (TrackController.EVENT_SURVIVAL_FINISHED + "count" + 
			                                                                   itemName + TrackController.EVENT_USED));
		} else if (IS_FUSEBOX_START_SESSION && GamePlay.mode == (int)GamePlay.Mode.ENDLESS) {
			// Same counting as the survival branch, under Endless finished keys.
			PlayerPrefs.SetInt (TrackController.EVENT_ENDLESS_FINISHED + "count" + 
			                    itemName + TrackController.EVENT_USED, 
			                    PlayerPrefs.HasKey (TrackController.EVENT_ENDLESS_FINISHED + "count" + itemName + 
			                                       TrackController.EVENT_USED) ? 
			                    PlayerPrefs.GetInt (TrackController.EVENT_ENDLESS_FINISHED + "count" + 
			                                        itemName + TrackController.EVENT_USED) + 1 : 1);
			PlayerPrefs.Save ();
			Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_ENDLESS_FINISHED, TrackController.PARAM_NUMBER_OF_TIMES, 
			                                               PlayerPrefs.GetInt (TrackController.EVENT_ENDLESS_FINISHED + 
			                                                                   "count").ToString (), 
			                                               itemName + TrackController.EVENT_USED, 
			                                               PlayerPrefs.GetInt (TrackController.EVENT_ENDLESS_FINISHED + "count" + 
			                                                                   itemName + TrackController.EVENT_USED));
		}
		
		// missionID is the padded stage in saga, ENDLESS in endless mode and SURVIVAL in any other
		// mode. The item name is sent upper-cased as itemName and unchanged as itemID.
		if (Config.DELTA_DNA_EVENT) {
			
			int userLevel = 0;
			if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
				userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
			}
			EventBuilder eventParams = new EventBuilder()
				.AddParam("clientVersion", BundleVersionBindings.BundleVersion)
					.AddParam("userLevel", userLevel)
					.AddParam("itemType", "BOOSTER")
					.AddParam("itemName", itemName.ToUpper())
					.AddParam("action", "USED")
					.AddParam("itemID", itemName)
					.AddParam("missionID", GamePlay.mode == (int)GamePlay.Mode.SAGA?Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()):
						(GamePlay.mode == (int)GamePlay.Mode.ENDLESS? Enum.GetName(typeof(GamePlay.Mode), GamePlay.Mode.ENDLESS) : Enum.GetName(typeof(GamePlay.Mode), GamePlay.Mode.SURVIVAL)));
			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("itemActioned", eventParams);
		}
	}
	
	/// <summary>
	/// Runs at game start. The saga branch needs the session flag and a stage value; the survival
	/// and endless branches run without the flag. The saga and survival branches may also change
	/// GamePlay.initialCountdown.
	/// </summary>
	public void SendEventGameStart(){
		
		if (IS_FUSEBOX_START_SESSION && GamePlay.mode == (int)GamePlay.Mode.SAGA && StageEngine.stage.HasValue) {
			
			// Stages 3 and 7 take their countdown from parameterValue when a setting is present,
			// and float.Parse expects a numeric string there. Other stages keep the current
			// countdown.
			if (StageEngine.stage.Value == 3 && Singleton<TrackController>.instance.parameterValue.ContainsKey (TrackController.SETTING_STAGE_3)) {
				
				GamePlay.initialCountdown = float.Parse (Singleton<TrackController>.instance.parameterValue [TrackController.SETTING_STAGE_3]);
				
			} else if (StageEngine.stage.Value == 7 && Singleton<TrackController>.instance.parameterValue.ContainsKey (TrackController.SETTING_STAGE_7)) {
				
				GamePlay.initialCountdown = float.Parse (Singleton<TrackController>.instance.parameterValue [TrackController.SETTING_STAGE_7]);
			}
			
			// Runs once per stage per install; the key is Stage started unique, a colon and the
			// stage number. Each variable goes in its own event because sendEvent carries only one
			// numeric variable.
			if (!PlayerPrefs.HasKey (TrackController.EVENT_STAGE_START_UNIQUE + ":" + StageEngine.stage.ToString ())) {
				Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_STAGE_START_UNIQUE, TrackController.PARAM_STAGE_ID, 
				                                               Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.ToString ()), 
				                                               TrackController.VAR_SESSIONS, Singleton<TrackController>.instance.getSessionCount ());
				Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_STAGE_START_UNIQUE, TrackController.PARAM_STAGE_ID,
				                                               Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.ToString ()), 
				                                               TrackController.PARAM_LEVEL, Singleton<PlayerInfo>.instance.LevelInfo ["level"]);
				// Boosters is 1 only when PlayerInfo lists more than one selected item; zero or
				// one entry reports 0.
				Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_STAGE_START_UNIQUE, TrackController.PARAM_STAGE_ID,
				                                               Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.ToString ()), 
				                                               TrackController.VAR_BOSSTERS, Singleton<PlayerInfo>.instance.useItemList.Count <= 1 ? 0 : 1);
				// IAP is sent only after a first purchase: 0 until there is a second purchase,
				// then 1.
				if (PlayerPrefs.HasKey (TrackController.EVENT_FIRST_PURCHASE)) {
					Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_STAGE_START_UNIQUE, TrackController.PARAM_STAGE_ID, 
					                                               Singleton<TrackController>.instance.convertIDFormat (
					                                               StageEngine.stage.ToString ()), TrackController.VAR_IAP, 
					                                               !PlayerPrefs.HasKey (TrackController.EVENT_SECOND_PURCHASE) ? 0 : 1);
				}
				Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_STAGE_START_UNIQUE, TrackController.PARAM_STAGE_ID, 
				                                               Singleton<TrackController>.instance.convertIDFormat (
				                                               StageEngine.stage.ToString ()), TrackController.VAR_OUT_OF_HEART, 
				                                               !PlayerPrefs.HasKey (TrackController.VAR_OUT_OF_HEART) ? 0 : 1);
				// stageList is zero-based, so stage N reads index N - 1.
				Singleton<TrackController>.instance.sendEvent (TrackController.EVENT_STAGE_START_UNIQUE, TrackController.PARAM_STAGE_ID, Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.ToString ()), TrackController.VAR_FRIEND, StageEngine.stageList[StageEngine.stage.Value - 1].friends.Count);
				Singleton<TrackController>.instance.sendEvent ("Stage " + StageEngine.stage.ToString () + " started unique", "TEST", 
				                                               Singleton<TrackController>.instance.convertIDFormat (StageEngine.stage.ToString ()), null, 0);
				PlayerPrefs.SetInt (TrackController.EVENT_STAGE_START_UNIQUE + ":" + StageEngine.stage.ToString (), 1);
				PlayerPrefs.Save ();
			}

			
			if (Config.DELTA_DNA_EVENT) {
				
				int userLevel = 0;
				if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
					userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
				}
				string itemName = string.Empty;
				if (Singleton<PlayerInfo>.instance.useItemList.Keys.Count>0) {
					// Each heart entry sends its own itemActioned event. Other entries are joined
					// in key enumeration order with a leading space; for example keys heart, swap
					// and fix give itemName " swap fix".
					foreach (string item in Singleton<PlayerInfo>.instance.useItemList.Keys) {
						if (item.Equals("heart")) {
							EventBuilder heartParams = new EventBuilder()
								.AddParam("clientVersion", BundleVersionBindings.BundleVersion)
									.AddParam("userLevel", userLevel)
									.AddParam("itemType", "HEART")
									.AddParam("itemName", "HEART")
									.AddParam("action", "USED")
									.AddParam("itemID", "heart")
									.AddParam("missionID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()));
							Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("itemActioned", heartParams);
							
						}else{
							itemName = itemName + " " +item;
						}
					}
				}
				
				
				// levelDesignGroup is the value EngageDeltaDNAGameStart stored for this stage, or
				// Default when none was received. isTutorial is true when
				// CommonConfig.TUTORIAL_STAGE_INFO contains the stage.
				EventBuilder eventParams = new EventBuilder()
					.AddParam("userLevel", userLevel)
						.AddParam("missionName", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.ToString()))
						.AddParam("isTutorial", CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey(StageEngine.stage.Value)?true:false)
						.AddParam("levelDesignGroup", Singleton<TrackController>.instance.parameterValue.ContainsKey(CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString())?
					          Singleton<TrackController>.instance.parameterValue[CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()] : "Default")
						.AddParam("itemName", itemName)
						.AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey("gem")? Singleton<PlayerInfo>.instance.PlayerItem["gem"]:0)
						.AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount);
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionStarted", eventParams);
				
				
			}
			
		}else if (GamePlay.mode == (int)GamePlay.Mode.SURVIVAL ) {
			// Survival always resets the countdown to the configured survival value. Heart entries
			// are left out of itemName here, and no heart event is sent.
			GamePlay.initialCountdown = CommonConfig.initialCountdown_survival;
			if (Config.DELTA_DNA_EVENT) {
				
				int userLevel = 0;
				if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
					userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
				}
				string itemName = string.Empty;
				if (Singleton<PlayerInfo>.instance.useItemList.Keys.Count>0) {
					foreach (string item in Singleton<PlayerInfo>.instance.useItemList.Keys) {
						if (item.Equals("heart")) {
							
						}else{
							itemName = itemName + " " +item;
						}
					}
				}
				
				// Uses the same stage-based levelDesignGroup lookup as saga. When the nullable
				// stage has no value, StageEngine.stage.ToString() returns an empty string, so the
				// key is then LEVEL_DESIGN_STAGE alone.
				EventBuilder eventParams = new EventBuilder()
					.AddParam("userLevel", userLevel)
						.AddParam("missionName","SURVIVAL")
						.AddParam("isTutorial",false)
						.AddParam("itemName", itemName)
						.AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey("gem")? Singleton<PlayerInfo>.instance.PlayerItem["gem"]:0)
						.AddParam("levelDesignGroup",Singleton<TrackController>.instance.parameterValue.ContainsKey(CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString())?
					         Singleton<TrackController>.instance.parameterValue[CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()] : "Default")
						.AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount);
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionStarted", eventParams);
				
				
				
			}
		}else if(GamePlay.mode == (int)GamePlay.Mode.ENDLESS) {
			// Same as survival, except the countdown is left unchanged and the mission is named
			// ENDLESS.
			if (Config.DELTA_DNA_EVENT) {
				
				int userLevel = 0;
				if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level")) {
					userLevel = Singleton<PlayerInfo>.instance.LevelInfo["level"];
				}
				string itemName = string.Empty;
				if (Singleton<PlayerInfo>.instance.useItemList.Keys.Count>0) {
					foreach (string item in Singleton<PlayerInfo>.instance.useItemList.Keys) {
						if (item.Equals("heart")) {
							
						}else{
							itemName = itemName + " " +item;
						}
					}
				}
				
				EventBuilder eventParams = new EventBuilder()
					.AddParam("userLevel", userLevel)
						.AddParam("missionName","ENDLESS")
						.AddParam("isTutorial",false)
						.AddParam("itemName", itemName)
						.AddParam("goldBalance", Singleton<PlayerInfo>.instance.PlayerItem.ContainsKey("gem")? Singleton<PlayerInfo>.instance.PlayerItem["gem"]:0)
						.AddParam("levelDesignGroup",Singleton<TrackController>.instance.parameterValue.ContainsKey(CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString())?
					         Singleton<TrackController>.instance.parameterValue[CommonConfig.LEVEL_DESIGN_STAGE + StageEngine.stage.ToString()] : "Default")
						.AddParam("livesBalance", Singleton<HeartEngine>.instance.HeartCount);
				Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("missionStarted", eventParams);
				
				
				
			}
		}
	}
	
	/// <summary>
	/// Requests the GameStart engagement from DeltaDNA and, when its parameters include
	/// levelDesignAll, splits that comma-separated text into per-stage design groups. For example,
	/// "A,B,C" stores A for stage 1, B for stage 2 and C for stage 3 under
	/// CommonConfig.LEVEL_DESIGN_STAGE plus the stage number. Nothing is requested before the SDK
	/// is initialised, and game starts reported before the callback runs get Default.
	/// </summary>
	public void EngageDeltaDNAGameStart() {
		if (Config.DELTA_DNA_EVENT) {
			if (SDK.Instance.IsInitialised) {
				
				SDK.Instance.RequestEngagement("GameStart", 
				                               null, (response) => {
					
					if (response != null && response.ContainsKey("parameters")) {
						
						IDictionary<string, object> parameters = (IDictionary<string, object>)response["parameters"];
						
						if (parameters.ContainsKey("levelDesignAll")) {
							LogManager.Log (string.Format ("levelDesignAll change to - {0}", parameters ["levelDesignAll"]));
							// Values are stored exactly as split, without trimming, so a space
							// after a comma becomes part of the next group name.
							string[] levels = parameters ["levelDesignAll"].ToString ().Split (',');
							for (int i = 0; i < levels.Length; i++) {
								parameterValue [CommonConfig.LEVEL_DESIGN_STAGE + (i + 1)] = levels [i];
							}
						}
						
					}
					
				});
				
			}
		}
	}
	
	
	public void RegisterCurrency(int type, int balance){
		if (IS_FUSEBOX_START_SESSION){
			
		}
		if (Config.DELTA_DNA_EVENT) {
			
		}
	}
	
	//Register level current
	public void RegisterLevel(int level){
		if (IS_FUSEBOX_START_SESSION){     
		}
		if (Config.DELTA_DNA_EVENT) {
		}
	}
	
	//method to covert a string to bytes with UTF8 Encoding
	static private byte[] GetBytes(string str) {
		return Encoding.UTF8.GetBytes(str);
	}
	
	//method to decode a base64 string to bytes
	static private byte[] GetBase64(string str) {
		return Convert.FromBase64String(str);
	}
	
	
	
	//Register In app purchase
	public void RegisterInAppPurchase(string transactionTemp = null, string receipt = null, GooglePurchaseTemplate purchaseInfo = null ){
		if (IS_FUSEBOX_START_SESSION) {
			
		}        
		if (Config.DELTA_DNA_EVENT) {
			
		}
	}
	
	//Register In app purchase list
	public void RegisterInAppPurchaseList(){
		LogManager.Log("nofuse RegisterInAppPurchaseList");
		
	}
	
	//for error
	private void PurchaseVerification(bool a, string b, string c) {
		LogManager.Log("purchase : " + a + "," + b + "," + c );
		
	}
	
	
	
	
	// ad event
	void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
            // The Chartboost interstitial callbacks below only log the location and, where given,
            // the error.
            LogManager.Log(String.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
        }

        void didDismissInterstitial(ChartboostSDK.CBLocation location) {
            LogManager.Log("didDismissInterstitial: " + location);
        }

        void didCloseInterstitial(ChartboostSDK.CBLocation location) {
            LogManager.Log("didCloseInterstitial: " + location);
        }
        void didClickInterstitial(ChartboostSDK.CBLocation location) {
            LogManager.Log("didClickInterstitial: " + location);
        }

        // INTERSTITIAL DELEGATE METHODS

        // Called when an interstitial has been received, before it is presented on screen
        void didCacheInterstitial(ChartboostSDK.CBLocation location) {
            LogManager.Log("didCacheInterstitial: " + location);
        }

        /// <summary>
        /// Returning true lets every interstitial display when asked.
        /// </summary>
        bool shouldDisplayInterstitial(ChartboostSDK.CBLocation location) {
            LogManager.Log("shouldDisplayInterstitial: " + location);
			return true;
        }

        // Called when an interstitial is about to display
        void didDisplayInterstitial(ChartboostSDK.CBLocation location) {
            LogManager.Log("didDisplayInterstitial: " + location);
        }



	/*********************************/

	//nofu general method
	public double getTimeStampNow(){
		// Seconds, as a fractional double, elapsed since a reference instant eight hours after the
		// Unix epoch in UTC. Differences between two calls, such as time spent, do not depend on
		// that offset.
		System.DateTime theTime = new System.DateTime(1970,1,1,8,0,0,System.DateTimeKind.Utc);
		double theTimeStampSeconds = (System.DateTime.UtcNow - theTime).TotalSeconds;
		return theTimeStampSeconds;
	}
	
	public double getTimeStampNextWeek(){
		double todayStart = getTimeStampToday ();
		// DayOfWeek counts Sunday as 0. On Sunday this adds one day; on other days it adds 8 minus
		// the day number, so Wednesday (3) adds 5 days and Monday (1) adds 7, giving the start of
		// the next Monday after today.
		double todayDayOfWeek = (int)getDateTimeNow().DayOfWeek;
		double daysSeconds = 24*60*60;
		return todayDayOfWeek != 0 ? todayStart + daysSeconds * (8 - todayDayOfWeek) : todayStart + daysSeconds;
	}
	
	public double getTimeStampToday(){
		System.DateTime theTime = new System.DateTime(1970,1,1,8,0,0,System.DateTimeKind.Utc);
		double theTimeStampSeconds = (System.DateTime.UtcNow - theTime).TotalSeconds;
		// Subtracts the local clock's hour, minute and second from the getTimeStampNow value. For
		// example, at local 14:30:15 it subtracts 52215 seconds. Fractions of a second remain, and
		// the clock is read separately for each part.
		double theTimeRightNowHour = theTimeStampSeconds - getDateTimeNow().Hour * 60 * 60 - 
			getDateTimeNow().Minute * 60 - getDateTimeNow().Second	;
		return theTimeRightNowHour;
	}
	
	public double getTimeSpanBetween(double fromPoint, double toPoint){
		// Positive when toPoint is later than fromPoint.
		return toPoint - fromPoint;
	}
	
	public DateTime getDateTimeNow(){
		return System.DateTime.Now;
	}
	
	public string convertIDFormat(string number) {
		string num = string.Empty;

		// Left-pads to three characters for stage IDs: "4" becomes "004" and "12" becomes "012".
		// Strings of three or more characters, and the empty string, are returned as given.
		if (number.Length == 1) {
			num = "00" + number;                   
		}
		else if (number.Length == 2) {
			num = "0" + number;     
		}  
		else {
			num = number;
		}
		
		return num;
	}
	
	public static string UppercaseFirst(string s)
	{
		// Check for empty string.
		if (string.IsNullOrEmpty(s))
		{
			// Null or empty input gives an empty string; otherwise only the first character is
			// upper-cased, so "swap" becomes "Swap".
			return string.Empty;
		}
		// Return char and concat substring.
		return char.ToUpper(s[0]) + s.Substring(1);
	}

}
