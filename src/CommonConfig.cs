using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared settings and lookup tables. InitBase.Awake fills the tables at launch and GamePlay fills
/// the item and criteria callbacks; the values below are the defaults nothing else sets.
/// </summary>
public class CommonConfig
{
	// Game modes, as GamePlay.mode holds them.
	public const int ENDLESS_MODE = 1;
	public const int SURVIVAL_MODE = 2;
	public const int SAGA_MODE = 3;

	public class GAMEPLAY_MODE
	{
		public const int ENDLESS = 1;
		public const int SURVIVAL = 2;
		public const int LEVEL = 3;
		// A player who has just logged in goes on to the saga map.
		public const int GUEST = 3;
	}

	/// <summary>
	/// The animals with a status, by their ANIMALS_DICTIONARY number.
	/// </summary>
	public class ANIMAL_WITH_STATUS
	{
		public const int KANKAO = 6;
		public const int BETZYBEATSY = 18;
		public const int EFRIAN = 19;
		public const int GEMSBOK = 20;
	}

	// Server addresses: the GAME_API_URL setting, read when first used unless a value is set.
	private static string apiUrl;
	private static string apiDevUrl;

	public static string API_URL
	{
		get { return apiUrl ?? (Environment.GetEnvironmentVariable("GAME_API_URL") ?? string.Empty); }
		set { apiUrl = value; }
	}

	public static string API_DEV_URL
	{
		get { return apiDevUrl ?? (Environment.GetEnvironmentVariable("GAME_API_URL") ?? string.Empty); }
		set { apiDevUrl = value; }
	}

	// The Facebook token exchange goes through the game server; the token is appended.
	public static string APP_EX_TOKEN
	{
		get { return API_URL + "route=game/facebook/exchangeToken&fb_token="; }
	}

	// Receipt check: a receipt answered with APPLE_VERIFY_CODE is checked again at the dev URL.
	public static string APPLE_PAYMENT_URL = "https://buy.itunes.apple.com/verifyReceipt";
	public static string APPLE_PAYMENT_DEV_URL = "https://sandbox.itunes.apple.com/verifyReceipt";
	public static int APPLE_VERIFY_CODE = 21007;

	// Facebook and store.
	public static string APP_API = "0";
	public static string APP_SCOPE = "public_profile,email,user_birthday,user_friends,publish_actions";
	public static string GOOGLE_PLAY_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.game";
	public static string APP_DOWNLOAD_LINK = GOOGLE_PLAY_STORE_URL;
	public static string FACEBOOK_SHARE_LINK = GOOGLE_PLAY_STORE_URL;
	public static string FACEBOOK_LINK_TITLE = "Play with me!";
	public static string FACEBOOK_LINK_CAPTION = "Merge the fruits!";
	public static string FACEBOOK_LINK_DESCRIPTION = "Merge the fruits and summon the rarest ones.";
	public static string FACEBOOK_LINK_PICTURE = "share_picture.png";
	public static string FACEBOOK_LINK_PICTURE_TEST = "share_picture_test.png";
	public static string APP_VERSION_ANDROID = "1.0";

	// Asset bundles.
	public static string GROUP_VERSION = "1";
	public static string ANDROID_COMPRESSION = "ETC_RGB4";
	public static int GAMECENTER_DAYS = 1;

	// Achievement ids, also used as PlayerPrefs keys (100 = reported).
	public static string ACHIEVEMENT_SUMMON_GRAPE = "achievement_summon_grape";
	public static string ACHIEVEMENT_SUMMON_BUDDHA = "achievement_summon_buddha";
	public static string ACHIEVEMENT_SUMMON_FIRE = "achievement_summon_fire";
	public static string ACHIEVEMENT_SUMMON_RUBY = "achievement_summon_ruby";
	public static string ACHIEVEMENT_SUMMON_PIRATE = "achievement_summon_pirate";
	public static string ACHIEVEMENT_SCORE_100000 = "achievement_score_100000";
	public static string ACHIEVEMENT_STAGE_20 = "achievement_stage_20";
	public static string ACHIEVEMENT_STAGE_40 = "achievement_stage_40";
	public static string ACHIEVEMENT_STAGE_60 = "achievement_stage_60";
	public static string ACHIEVEMENT_UNLOCK_ANIMALS = "achievement_unlock_animals";
	public static string ACHIEVEMENT_SUMMON_GRAPE_ANDROID = "achievement_summon_grape_android";
	public static string ACHIEVEMENT_SUMMON_BUDDHA_ANDROID = "achievement_summon_buddha_android";
	public static string ACHIEVEMENT_SUMMON_FIRE_ANDROID = "achievement_summon_fire_android";
	public static string ACHIEVEMENT_SUMMON_RUBY_ANDROID = "achievement_summon_ruby_android";
	public static string ACHIEVEMENT_SUMMON_PIRATE_ANDROID = "achievement_summon_pirate_android";
	public static string ACHIEVEMENT_SCORE_100000_ANDROID = "achievement_score_100000_android";
	public static string ACHIEVEMENT_STAGE_20_ANDROID = "achievement_stage_20_android";
	public static string ACHIEVEMENT_STAGE_40_ANDROID = "achievement_stage_40_android";
	public static string ACHIEVEMENT_STAGE_60_ANDROID = "achievement_stage_60_android";
	public static string ACHIEVEMENT_UNLOCK_ANIMALS_ANDROID = "achievement_unlock_animals_android";

	// PlayerPrefs keys.
	public static string GIFT_KEY = "GIFT_KEY";
	public static string STORY_ZONE_KEY = "STORY_ZONE_KEY";
	public static string CAN_GET_DAILYBONUS_KEY = "CAN_GET_DAILYBONUS_KEY";
	public static string COUNT_CONTINUE_DAILYBONUS_KEY = "COUNT_CONTINUE_DAILYBONUS_KEY";
	public static string TIMESTAMP_TO_NEXTWEEK_KEY = "TIMESTAMP_TO_NEXTWEEK_KEY";
	public static string TUTORIAL_SPIN_WHEEL_KEY = "TUTORIAL_SPIN_WHEEL_KEY";
	public static string TUTORIAL_TICKET_KEY = "TUTORIAL_TICKET_KEY";
	// Prefix of the per-stage level design keys, e.g. "levelDesignStage3".
	public static string LEVEL_DESIGN_STAGE = "levelDesignStage";

	// Friend list actions.
	public static string SEND_ACTION = "send";
	public static string REQUEST_ACTION = "request";

	// Display and sound.
	public static int DEFAULT_FRAME_RATE = 60;
	// 3 or more plays every animation.
	public static int ANIMATION_LEVEL = 3;
	public static int BGM_MODE = 0;
	public static int FX_MODE = 1;
	public static float SOUND_VOLUME = 1f;
	// A merge reaching 2^INT_SHAKE (1024) shakes the board.
	public static int INT_SHAKE = 10;
	// Screen height over width is kept between 4:3 and 16:9.
	public static float ORIGINAL_RATIO = 16f / 9f;
	public static float CLIP_RATIO = 4f / 3f;
	// true ignores swipes while tiles still move.
	public static bool SAFE_MOVEMENT = false;
	public static float initialCountdown_survival = 60f;

	// Items.
	public static string ITEM_TICKET_NAME = "ticket";
	public static int ITEM_TYPE_POPULAR = 1;
	public static int ITEM_TYPE_RECOMMEND = 2;
	// 1 shows the item panel in game.
	public static int DISPLAY_ITEM_MODE = 1;
	// Every ROUND_TO_DISPLAY-th replay of a stage offers the popular items.
	public static int ROUND_TO_DISPLAY = 3;
	public static int VIDEO_REWARD_FOR_REVIVE_COUNT = 0;
	public static int VIDEO_REWARD_FOR_REVIVE_TARGET = 3;

	// Stages at which the map offers things.
	public static int DISPLAY_LUCKY_STAGE = 4;
	public static int DISPLAY_VIDEO_STAGE = 6;
	public static int TUTORIAL_FRUIT_LIST_MAP = 3;
	public static int FRUIT_GET_GEM_MORE_NUMBER = 5;
	public static int[] GUEST_MODE_STAGE = new int[] { 5, 10, 15 };
	public static int[] FB_MORE_SHOW_STAGE = new int[] { 8, 16 };
	public static int[] REVEIW_SHOW_STAGE = new int[] { 6, 12, 24 };

	// Timers, in seconds, and the daily bonus clock.
	public static float TIME_REWARD_FOR_PLAYVIDEO = 3600f;
	public static float TIME_FOR_SHOW_HELP_FRIEND = 21600f;
	public static int hourOfDayForRecieve = 12;
	public static DayOfWeek dayForReset = DayOfWeek.Monday;

	// Lucky draw: display name, item name and image by gift id, drawn by rate.
	public static int LUCKY_DRAW_GAME_PLAY_COUNT = 5;
	public static int FIRST_LUCKY_INDEX = 0;
	public static string[] LUCKY_DRAW_LIST = new string[] { "Undo", "Smash", "Swap", "x2", "Fix", "Fly", "Exp x2", "4-8" };
	public static string[] LUCKY_DRAW_NAME = new string[] { "undo", "smash", "swap", "x2", "fix", "fly", "expx2", "4-8" };
	public static string[] LUCKY_DRAW_IMAGE = new string[] { "item-undo", "item-smash", "item-swap", "item-x2", "item-fix", "item-fly", "item-expx2", "item-4-8" };
	public static int[] LUCKY_DRAW_RATE = new int[] { 20, 15, 10, 10, 15, 10, 10, 10 };
	// The free bonus draws a LUCKY_DRAW_NAME index.
	public static string[] FREE_BONUS_LIST = new string[] { "undo", "smash", "swap", "x2", "fix", "fly" };
	public static int[] FREE_BONUS_RATE = new int[] { 20, 20, 15, 15, 15, 15 };

	// Spin wheel: slot 0 is empty, 1 to 6 are items, 7 to 9 are gems; each slot starts at its
	// angle in SPIN_DEGREE_LIST.
	public static int FIRST_SPIN_INDEX = 7;
	public static string[] SPIN_WHEEL_LIST = new string[] { "nothing", "item-undo", "item-smash", "item-swap", "item-x2", "item-fix", "item-fly", "20-gem", "55-gem", "120-gem" };
	public static string[] SPIN_WHEEL_NAME = new string[] { "nothing", "undo", "smash", "swap", "x2", "fix", "fly", "gem 20", "gem 50", "gem 100" };
	public static string[] SPIN_WHEEL_DISPLAY = new string[] { "Nothing", "Undo", "Smash", "Swap", "x2", "Fix", "Fly", "20 Gems", "50 Gems", "100 Gems" };
	public static int[] SPIN_WHEEL_RATE = new int[] { 15, 12, 12, 10, 10, 12, 10, 10, 6, 3 };
	public static float[] SPIN_DEGREE_LIST = new float[] { 0f, 36f, 72f, 108f, 144f, 180f, 216f, 252f, 288f, 324f };

	// Daily bonus: days 1 to 7, then the two alternatives 8 and 9.
	public static string[] DAILYBONUS_ITEM_LIST = new string[] { "undo", "smash", "swap", "fix", "fly", "x2", "gem", "expx2", "4-8" };
	public static int[] DAILYBONUS_ITEM_NUMBER = new int[] { 1, 1, 1, 1, 1, 1, 5, 1, 1 };

	// Map and cut scenes; map entries are "bundle/prefab".
	public static string[] MAP_PREFAB_LIST = new string[] { "Map/Map_Zone1_Prefab", "Map/Map_Zone2_Prefab", "Map/Map_Zone3_Prefab", "Map/Map_Zone4_Prefab", "Map/Map_Zone5_Prefab", "Map/Map_Zone6_Prefab", "Map/Map_Zone7_Prefab" };
	public static string MAP_COMING_PREFAB = "Image/Map/coming_soon";
	public static string[] STORY_PREFAB_ZONE_1 = new string[] { "Story_Zone1_1_Prefab", "Story_Zone1_2_Prefab", "Story_Zone1_3_Prefab" };
	public static float[] STORY_PREFAB_TIME_ZONE_1 = new float[] { 3f, 3f, 3f };
	public static string STORY_PREFAB_ZONE_2 = "Story_Zone2_Prefab";
	public static float STORY_PREFAB_TIME_ZONE_2 = 5f;
	public static string STORY_PREFAB_ZONE_3 = "Story_Zone3_Prefab";
	public static float STORY_PREFAB_TIME_ZONE_3 = 5f;

	// Tables filled by InitBase.
	public static Dictionary<string, string> SCENE_UI = new Dictionary<string, string>();
	public static Dictionary<string, string> OBJECT_UI = new Dictionary<string, string>();
	public static Dictionary<int, Dictionary<string, string[]>> STAGE_ANIMATOR = new Dictionary<int, Dictionary<string, string[]>>();
	public static Dictionary<int, string> STAGE_ATLAS = new Dictionary<int, string>();
	public static Dictionary<int, string> ZONE_BACKGROUND = new Dictionary<int, string>();
	public static Dictionary<int, string> ITEM_POPULAR_NAME = new Dictionary<int, string>();
	public static Dictionary<int, string> ITEM_LIST = new Dictionary<int, string>();
	public static Dictionary<string, int> ITEM_INIT_COUNT = new Dictionary<string, int>();
	public static Dictionary<string, string> ITEM_IMAGE = new Dictionary<string, string>();
	public static Dictionary<int, string> CHARACTER_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<int, string> CHARACTER_NAME_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<int, string> SOUND_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<int, string> SOUND_GAMEPLAY_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<string, string> ITEM_SOUND_DICTIONARY = new Dictionary<string, string>();
	public static Dictionary<string, string> MONSTERS_SOUND_DICTIONARY = new Dictionary<string, string>();
	public static Dictionary<string, string> ANIMATION_MONSTERS_DICTIONARY = new Dictionary<string, string>();
	public static Dictionary<int, string> ANIMALS_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<string, string> LANGUAGES_SMART_LOCALIZAION = new Dictionary<string, string>();
	public static Dictionary<int, float> EXP_COEFF = new Dictionary<int, float>();
	public static Dictionary<int, int> SPAWN_COUNT = new Dictionary<int, int>();

	// Tables filled by Language_Start, in one key order.
	public static Dictionary<int, string> LANGUAGES_NAME_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<int, string> LANGUAGES_IMAGE_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<int, string> LANGUAGES_CODE_DICTIONARY = new Dictionary<int, string>();

	// Tables filled at run time: tutorials by TutorialEngine, ranks by RankingEngine, callbacks by
	// GamePlay.
	public static Dictionary<int, Dictionary<int, TutorialInfo>> TUTORIAL_STAGE_INFO = new Dictionary<int, Dictionary<int, TutorialInfo>>();
	public static Dictionary<int, string[]> TUTORIAL_STAGE_ITEM = new Dictionary<int, string[]>();
	public static List<string> UNLOCK_ITEM_LIST = new List<string>();
	public static int TUTORIAL_STEP = 0;
	public static Dictionary<int, string> ITEM_RANK_DICTIONARY = new Dictionary<int, string>();
	public static Dictionary<string, GamePlay.Callback> ITEM_CALLBACK = new Dictionary<string, GamePlay.Callback>();
	public static Dictionary<string, GamePlay.Callback> ITEM_PRE_CALLBACK = new Dictionary<string, GamePlay.Callback>();
	public static Dictionary<string, GamePlay.BooleanCallback> ITEM_ENABLE = new Dictionary<string, GamePlay.BooleanCallback>();
	public static Dictionary<string, GamePlay.BooleanCallback> ITEM_ISUSING = new Dictionary<string, GamePlay.BooleanCallback>();
	public static Dictionary<string, bool> ITEM_AUTO_USE = new Dictionary<string, bool>();
	public static Dictionary<string, List<GamePlay.TileBooleanCallback>> ITEM_SELECT_TILE_CONDITION = new Dictionary<string, List<GamePlay.TileBooleanCallback>>();
	public static Dictionary<string, GamePlay.PreCriteriaCallback> PRE_CRITERIA_CALLBACK = new Dictionary<string, GamePlay.PreCriteriaCallback>();
	public static Dictionary<string, GamePlay.CriteriaCallback> GOAL_CRITERIA_CALLBACK = new Dictionary<string, GamePlay.CriteriaCallback>();
	public static Dictionary<string, GamePlay.CriteriaCallback> FAIL_CRITERIA_CALLBACK = new Dictionary<string, GamePlay.CriteriaCallback>();

	/// <summary>
	/// Fills the language choice: English, Japanese and Korean, with the flag sprite and the code
	/// saved as DEFAULT_LANGUAGE.
	/// </summary>
	public static void Language_Start()
	{
		LANGUAGES_NAME_DICTIONARY[0] = "English";
		LANGUAGES_IMAGE_DICTIONARY[0] = "flag_en";
		LANGUAGES_CODE_DICTIONARY[0] = "en";

		LANGUAGES_NAME_DICTIONARY[1] = "日本語";
		LANGUAGES_IMAGE_DICTIONARY[1] = "flag_jp";
		LANGUAGES_CODE_DICTIONARY[1] = "jp";

		LANGUAGES_NAME_DICTIONARY[2] = "한국어";
		LANGUAGES_IMAGE_DICTIONARY[2] = "flag_kr";
		LANGUAGES_CODE_DICTIONARY[2] = "kr";
	}
}
