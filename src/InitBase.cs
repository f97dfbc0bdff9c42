/*
 * Bootstraps the app before its first scene is used. Awake fills the shared static lookup tables
 * in CommonConfig (stage art, items, characters, sounds, monsters, experience multipliers, spawn
 * counts), picks API endpoints in test mode, creates the persistent loading overlay, initialises
 * the game manager, ads and analytics, and finally writes default PlayerPrefs values for keys not
 * yet stored. Start then waits for the end of the first frame and starts FB initialisation with
 * initStoreProduct as its callback, which in turn runs the static retrieveInitialData to start the
 * server fetches. LoadingManager keeps one overlay object across scene loads: init creates it,
 * ShowLoading fades it in, and HideLoading fades it out and then deactivates it through the
 * SetInactive callback. loadAppsflyerDataCallback forwards attribution fields from a JSON object
 * as one analytics event.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Does all its setup in Awake and Start, so Unity's ordering matters: every Awake in the scene
/// runs before any Start. The config tables and analytics are therefore ready before FB
/// initialisation begins.
/// </summary>
public class InitBase : MonoBehaviour
{
    /// <summary>
    /// BACKGROUND and FOREGROUND are scratch arrays reused for each stage in Awake. Each stage gets
    /// a newly allocated array rather than a changed one, so the arrays already stored for earlier
    /// stages keep their names.
    /// </summary>
    private string[] BACKGROUND;
    private string[] FOREGROUND;
    private string[] keySteps;
    private string[] descriptionSteps;
    private string[] items;
    private int[] position;
    private string[] tilePosition;

    public InitBase()
    {
    }

    void Awake()
    {
        MemoryManager.ClearMemory();
        CommonConfig.Language_Start();
		Singleton<ReplaceAtlasManager>.instance.Init();
		// Ads are initialised first, so RetrieveAds further down in Awake runs after
		// initialisation has started.
		UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		// The wipe needs both test flags. It runs before the default-seeding block at the end of
		// Awake, so in that case every default below is written again in the same launch.
		if (Config.TEST_MODE && Config.CLEAR_PREFERENCE)
        {
            PlayerPrefs.DeleteAll();
        }
		  CommonConfig.SCENE_UI["Map"] = "Map";
		CommonConfig.OBJECT_UI["Popup_FriendRanking_Prefab(Clone)"] = "Popup_FriendRanking_Prefab";
        // Each stage number maps to a dictionary with a "background" and a "foreground" key, each
        // holding an array of names. Stage 1, for example, gets three background names and two
        // foreground names.
        BACKGROUND = new string[]
        {
            "lBird",
            "lBird2",
            "lCloudSaga"
        };
        FOREGROUND = new string[]
        {
            "lLeaf",
            "lCloud"
        };
        CommonConfig.STAGE_ANIMATOR[1] = new Dictionary<string, string[]>();
        CommonConfig.STAGE_ANIMATOR[1]["background"] = BACKGROUND;
        CommonConfig.STAGE_ANIMATOR[1]["foreground"] = FOREGROUND;
        // A new array is assigned here, not an edit of stage 1's array. Writing into the old array
        // would also change what STAGE_ANIMATOR[1] holds, because that entry refers to the same
        // array.
        BACKGROUND = new string[] 
        {
            "lCloudSaga"
        };
        FOREGROUND = new string[]
        {
            "lTopLeaf",
            "lSnake"
        };
        CommonConfig.STAGE_ANIMATOR[2] = new Dictionary<string, string[]>();
        CommonConfig.STAGE_ANIMATOR[2]["background"] = BACKGROUND;
        CommonConfig.STAGE_ANIMATOR[2]["foreground"] = FOREGROUND;

        BACKGROUND = new string[]
        {
            "lBat"
        };
        FOREGROUND = new string[]
        {
            "lTopRock"
        };
        CommonConfig.STAGE_ANIMATOR[3] = new Dictionary<string, string[]>();
        CommonConfig.STAGE_ANIMATOR[3]["background"] = BACKGROUND;
        CommonConfig.STAGE_ANIMATOR[3]["foreground"] = FOREGROUND;

        // Stages 4 to 6 get empty arrays, so readers find both keys present with zero names in
        // them.
        BACKGROUND = new string[]
        {
            
        };
        FOREGROUND = new string[]
        {
            
        };
        CommonConfig.STAGE_ANIMATOR[4] = new Dictionary<string, string[]>();
        CommonConfig.STAGE_ANIMATOR[4]["background"] = BACKGROUND;
        CommonConfig.STAGE_ANIMATOR[4]["foreground"] = FOREGROUND;

        BACKGROUND = new string[]
        {
            
        };
        FOREGROUND = new string[]
        {
            
        };
        CommonConfig.STAGE_ANIMATOR[5] = new Dictionary<string, string[]>();
        CommonConfig.STAGE_ANIMATOR[5]["background"] = BACKGROUND;
        CommonConfig.STAGE_ANIMATOR[5]["foreground"] = FOREGROUND;

        BACKGROUND = new string[]
        {
            
        };
        FOREGROUND = new string[]
        {
            
        };
        CommonConfig.STAGE_ANIMATOR[6] = new Dictionary<string, string[]>();
        CommonConfig.STAGE_ANIMATOR[6]["background"] = BACKGROUND;
        CommonConfig.STAGE_ANIMATOR[6]["foreground"] = FOREGROUND;

        // The atlas and zone background names are keyed by the same stage numbers 1 to 7 as the
        // animator table above.
        CommonConfig.STAGE_ATLAS[1] = "atlas_object_scenesea_saga1";
        CommonConfig.STAGE_ATLAS[2] = "atlas_object_sceneforest_saga2";
        CommonConfig.STAGE_ATLAS[3] = "atlas_object_scenevolcano_saga3";
        CommonConfig.STAGE_ATLAS[4] = "atlas_object_scenestone_saga4";
        CommonConfig.STAGE_ATLAS[5] = "atlas_object_scenedesert_saga5";
        CommonConfig.STAGE_ATLAS[6] = "atlas_object_sceneamazon_saga6";
        CommonConfig.STAGE_ATLAS[7] = "atlas_object_scenemushroom_saga7";

        CommonConfig.ZONE_BACKGROUND[1] = "sea";
        CommonConfig.ZONE_BACKGROUND[2] = "forest";
        CommonConfig.ZONE_BACKGROUND[3] = "volcano";
        CommonConfig.ZONE_BACKGROUND[4] = "stone";
        CommonConfig.ZONE_BACKGROUND[5] = "desert";
        CommonConfig.ZONE_BACKGROUND[6] = "amazon";
        CommonConfig.ZONE_BACKGROUND[7] = "mushroom";

		//Map Scene Rank Popular
		CommonConfig.ITEM_POPULAR_NAME[1] = "Popular";
		CommonConfig.ITEM_POPULAR_NAME[2] = "Recommend";

		// Named items start at index 1. The keys at indices 1 to 8 are the keys used by the count
		// and image tables that follow, so a new item needs an entry in each table.
		CommonConfig.ITEM_LIST[0] = string.Empty;
		CommonConfig.ITEM_LIST[1] = "undo";
		CommonConfig.ITEM_LIST[2] = "smash";
		CommonConfig.ITEM_LIST[3] = "swap";
		CommonConfig.ITEM_LIST[4] = "x2";
		CommonConfig.ITEM_LIST[5] = "fix";
		CommonConfig.ITEM_LIST[6] = "fly";
		CommonConfig.ITEM_LIST[7] = "expx2";
		CommonConfig.ITEM_LIST[8] = "4-8";

		// This is the starting quantity per item key: undo, smash and fix start at 3, fly at 2,
		// and the rest at 1.
		CommonConfig.ITEM_INIT_COUNT["undo"] = 3;
		CommonConfig.ITEM_INIT_COUNT["smash"] = 3;
		CommonConfig.ITEM_INIT_COUNT["swap"] = 1;
		CommonConfig.ITEM_INIT_COUNT["x2"] = 1;
		CommonConfig.ITEM_INIT_COUNT["fix"] = 3;
		CommonConfig.ITEM_INIT_COUNT["fly"] = 2;
		CommonConfig.ITEM_INIT_COUNT["expx2"] = 1;
		CommonConfig.ITEM_INIT_COUNT["4-8"] = 1;

		// Each image name is "item-" followed by the item key; for example, key "4-8" gives
		// "item-4-8".
		CommonConfig.ITEM_IMAGE["undo"] = "item-undo";
		CommonConfig.ITEM_IMAGE["smash"] = "item-smash";
		CommonConfig.ITEM_IMAGE["swap"] = "item-swap";
		CommonConfig.ITEM_IMAGE["x2"] = "item-x2";
		CommonConfig.ITEM_IMAGE["fix"] = "item-fix";
		CommonConfig.ITEM_IMAGE["fly"] = "item-fly";
		CommonConfig.ITEM_IMAGE["expx2"] = "item-expx2";
		CommonConfig.ITEM_IMAGE["4-8"] = "item-4-8";

		// Character & its sounds dictionaries 
		CommonConfig.CHARACTER_DICTIONARY[0] = "orange_prefab"; 		//Mikan
		CommonConfig.CHARACTER_DICTIONARY[1] = "watermelon_prefab";		//Zuika
		CommonConfig.CHARACTER_DICTIONARY[2] = "mango_prefab";			//Monne
		CommonConfig.CHARACTER_DICTIONARY[3] = "apple_prefab";			//Apuru
		CommonConfig.CHARACTER_DICTIONARY[4] = "strawberry_prefab";		//Wizzy
		CommonConfig.CHARACTER_DICTIONARY[5] = "corn_prefab";			//A-Corn
		CommonConfig.CHARACTER_DICTIONARY[6] = "blueburry_prefab";		//Bururyya
		CommonConfig.CHARACTER_DICTIONARY[7] = "pumpkin_prefab";		//Dipphin
		CommonConfig.CHARACTER_DICTIONARY[8] = "durian_prefab";			//Doranian
		CommonConfig.CHARACTER_DICTIONARY[9] = "pineapple_prefab";		//Pinn
		CommonConfig.CHARACTER_DICTIONARY[10] = "grape_prefab";			//Kiki
		CommonConfig.CHARACTER_DICTIONARY[11] = "monster_prefab";		//Awanis
		CommonConfig.CHARACTER_DICTIONARY[12] = "dragon_prefab";		//MeraMera
		CommonConfig.CHARACTER_DICTIONARY[13] = "sugar_apple_prefab";	//Amnonah
		CommonConfig.CHARACTER_DICTIONARY[14] = "pomegranate_prefab";	//Oberyn
        CommonConfig.CHARACTER_DICTIONARY[15] = "lemon_prefab";            //Donkihote

        // Display names share indices 0 to 15 with CHARACTER_DICTIONARY above. Index 12, for
        // example, pairs "dragon_prefab" with "Mera Mera".
        CommonConfig.CHARACTER_NAME_DICTIONARY[0] = "Mikan";
        CommonConfig.CHARACTER_NAME_DICTIONARY[1] = "Zuika";
        CommonConfig.CHARACTER_NAME_DICTIONARY[2] = "Monne";
        CommonConfig.CHARACTER_NAME_DICTIONARY[3] = "Apuru";
        CommonConfig.CHARACTER_NAME_DICTIONARY[4] = "Wizzy";
        CommonConfig.CHARACTER_NAME_DICTIONARY[5] = "A-Corn";
        CommonConfig.CHARACTER_NAME_DICTIONARY[6] = "Bururyya";
        CommonConfig.CHARACTER_NAME_DICTIONARY[7] = "Dipphin";
        CommonConfig.CHARACTER_NAME_DICTIONARY[8] = "Doranian";
        CommonConfig.CHARACTER_NAME_DICTIONARY[9] = "Pinn";
        CommonConfig.CHARACTER_NAME_DICTIONARY[10] = "Kiki";
        CommonConfig.CHARACTER_NAME_DICTIONARY[11] = "Awanis";
        CommonConfig.CHARACTER_NAME_DICTIONARY[12] = "Mera Mera";
        CommonConfig.CHARACTER_NAME_DICTIONARY[13] = "Amnonah";
        CommonConfig.CHARACTER_NAME_DICTIONARY[14] = "Oberyn";
        CommonConfig.CHARACTER_NAME_DICTIONARY[15] = "Donkihote";

        // This table has indices 0 to 16, which is one more entry than the character tables have.
        CommonConfig.SOUND_DICTIONARY[0] = "born";
		CommonConfig.SOUND_DICTIONARY[1] = "voice_ha_ha_ha";
		CommonConfig.SOUND_DICTIONARY[2] = "voice_fusion";
		CommonConfig.SOUND_DICTIONARY[3] = "voice_mango";
		CommonConfig.SOUND_DICTIONARY[4] = "voice_yes";
		CommonConfig.SOUND_DICTIONARY[5] = "voice_oppa";
		CommonConfig.SOUND_DICTIONARY[6] = "voice_ha";
		CommonConfig.SOUND_DICTIONARY[7] = "voice_broow";
		CommonConfig.SOUND_DICTIONARY[8] = "voice_la_la_la_la";
		CommonConfig.SOUND_DICTIONARY[9] = "voice_hi_hi_hi_hi";
		CommonConfig.SOUND_DICTIONARY[10] = "fx_1024_hawaii";
		CommonConfig.SOUND_DICTIONARY[11] = "fx_2048_tornado";
		CommonConfig.SOUND_DICTIONARY[12] = "fx_4096_laser";
		CommonConfig.SOUND_DICTIONARY[13] = "fx_8192_buddhahand";
		CommonConfig.SOUND_DICTIONARY[14] = "fx_16384";
		CommonConfig.SOUND_DICTIONARY[15] = "fx_32696";
		CommonConfig.SOUND_DICTIONARY[16] = "fx_65392";

		// Music is chosen by stage number 1 to 7, and some stages share a track: 1 and 6 use
		// "endless", 2 and 5 use "level2", and 3 and 7 use "level3".
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[1] = "endless";
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[2] = "level2";
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[3] = "level3";
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[4] = "survival";
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[5] = "level2";
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[6] = "endless";
		CommonConfig.SOUND_GAMEPLAY_DICTIONARY[7] = "level3";

		// Only five item keys have a sound here. "revive" appears only in this table and reuses
		// the undo sound.
		CommonConfig.ITEM_SOUND_DICTIONARY["undo"] 	        = "item_undo";
		CommonConfig.ITEM_SOUND_DICTIONARY["smash"]	        = "item_smash";
		CommonConfig.ITEM_SOUND_DICTIONARY["fix"] 	        = "item_freez";
		CommonConfig.ITEM_SOUND_DICTIONARY["fly"] 	        = "item_fly";
		CommonConfig.ITEM_SOUND_DICTIONARY["swap"] 	        = "item_swap";
		CommonConfig.ITEM_SOUND_DICTIONARY["revive"] 	    = "item_undo";

        // Monster key to sound name. Several keys share one sound; for example, sandking,
        // beatsybetzy, efrian and gemsbok all map to "lizard".
        CommonConfig.MONSTERS_SOUND_DICTIONARY["lomadolly"] = "dolphin";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["octako"] = "octopus";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["yingluv"] = "crab";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["mooyashi"] = "pig";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["mammotal"] = "elephant";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["zingha"] = "lion";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["kankao"] = "bat";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["seesduka"] = "spider";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["nonnelus"] = "worm";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["dexter"] = "hawk";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["goldhorn"] = "goats";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["ivoryrhino"] = "rhino";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["honeybadger"] = "scorpion";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["kingcobra"] = "snake";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["sandking"] = "lizard";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["chalawan"] = "chalawan";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["rainbowfrog"] = "rainbowfrog";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["grimjaw"] = "grimjaw";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["beatsybetzy"] = "lizard";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["efrian"] = "lizard";
        CommonConfig.MONSTERS_SOUND_DICTIONARY["gemsbok"] = "lizard";

        // The keys match the sound table, but the values are animation names and can differ from
        // the sound names. For example, "lomadolly" gives sound "dolphin" here but animation
        // "whales".
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["lomadolly"] = "whales";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["octako"] = "squid";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["yingluv"] = "crab";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["mooyashi"] = "boar";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["mammotal"] = "elephant";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["zingha"] = "lions";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["kankao"] = "bat";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["seesduka"] = "spider";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["nonnelus"] = "worm";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["dexter"] = "hawk";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["goldhorn"] = "goats";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["ivoryrhino"] = "rhino";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["honeybadger"] = "scorpion";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["kingcobra"] = "snake";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["sandking"] = "lizard";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["chalawan"] = "chalawan";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["rainbowfrog"] = "rainbow_frog";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["grimjaw"] = "grimjaw";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["beatsybetzy"] = "beatsy_betzy";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["efrian"] = "efrian";
        CommonConfig.ANIMATION_MONSTERS_DICTIONARY["gemsbok"] = "gemsbok";

        // The numeric index resolves to a monster key, which then selects entries in the two
        // tables above. For example, 0 gives "lomadolly", which gives sound "dolphin" and
        // animation "whales".
        CommonConfig.ANIMALS_DICTIONARY[0] = "lomadolly";
        CommonConfig.ANIMALS_DICTIONARY[1] = "octako";
        CommonConfig.ANIMALS_DICTIONARY[2] = "yingluv";
        CommonConfig.ANIMALS_DICTIONARY[3] = "mooyashi";
        CommonConfig.ANIMALS_DICTIONARY[4] = "mammotal";
        CommonConfig.ANIMALS_DICTIONARY[5] = "zingha";
        CommonConfig.ANIMALS_DICTIONARY[6] = "kankao";
        CommonConfig.ANIMALS_DICTIONARY[7] = "seesduka";
        CommonConfig.ANIMALS_DICTIONARY[8] = "nonnelus";
        CommonConfig.ANIMALS_DICTIONARY[9] = "dexter";
        CommonConfig.ANIMALS_DICTIONARY[10] = "goldhorn";
        CommonConfig.ANIMALS_DICTIONARY[11] = "ivoryrhino";
        CommonConfig.ANIMALS_DICTIONARY[12] = "honeybadger";
        CommonConfig.ANIMALS_DICTIONARY[13] = "kingcobra";
        CommonConfig.ANIMALS_DICTIONARY[14] = "sandking";
        CommonConfig.ANIMALS_DICTIONARY[15] = "chalawan";        
        CommonConfig.ANIMALS_DICTIONARY[16] = "rainbowfrog";        
        CommonConfig.ANIMALS_DICTIONARY[17] = "grimjaw";
        // Entries 18 to 20 are the keys used in the tables above.
        CommonConfig.ANIMALS_DICTIONARY[18] = "beatsybetzy";
        CommonConfig.ANIMALS_DICTIONARY[19] = "efrian";
        CommonConfig.ANIMALS_DICTIONARY[20] = "gemsbok";

        // Maps the game's "jp" and "kr" codes to "ja" and "ko"; only these two codes have entries.
        CommonConfig.LANGUAGES_SMART_LOCALIZAION["jp"] = "ja";
        CommonConfig.LANGUAGES_SMART_LOCALIZAION["kr"] = "ko";

        // Experience multipliers by gameplay mode: endless 1, level 1.2 and survival 5.
        CommonConfig.EXP_COEFF[CommonConfig.GAMEPLAY_MODE.ENDLESS] = 1;
        CommonConfig.EXP_COEFF[CommonConfig.GAMEPLAY_MODE.LEVEL] = 1.2f;
        CommonConfig.EXP_COEFF[CommonConfig.GAMEPLAY_MODE.SURVIVAL] = 5;
        // The two tables above are filled before GameManager.Init below runs.
        // Tiles spawned per move, by board size.
        CommonConfig.SPAWN_COUNT[5] = 2;
        CommonConfig.SPAWN_COUNT[6] = 2;
        CommonConfig.SPAWN_COUNT[7] = 3;
        CommonConfig.SPAWN_COUNT[8] = 3;
        Application.targetFrameRate = CommonConfig.DEFAULT_FRAME_RATE;
        // In test mode, a non-empty Config.API_DEV_URL overrides CommonConfig.API_DEV_URL. Outside
        // test mode this code does not assign API_URL or APPLE_PAYMENT_URL, so both keep the
        // values they already had.
        if (Config.TEST_MODE)
        {
            CommonConfig.API_URL = !String.IsNullOrEmpty(Config.API_DEV_URL) ? Config.API_DEV_URL : CommonConfig.API_DEV_URL;
            CommonConfig.APPLE_PAYMENT_URL = CommonConfig.APPLE_PAYMENT_DEV_URL;
        }
        else if (Config.ENABLE_SSL)
        {
        }
        // The default enable=false creates the overlay hidden. It must exist before any
        // ShowLoading call, because ShowLoading does nothing while loadingManager is null.
        LoadingManager.init();
        Singleton<GameManager>.instance.Init();
        // Analytics start before their first event below.
        Singleton<TrackController>.instance.RegisterDeltaDNA();
        Singleton<TrackController>.instance.RegisterSession();
        Singleton<TrackController>.instance.EngageDeltaDNAGameStart();//event game open
		AdvertiseEngine.instance.RetrieveAds();
        // The tracker session starts before "openApp" is submitted, so that event falls inside the
        // session.
        AppTrackerAdapter.startSession();
        AppTrackerAdapter.submitEvent("openApp");

		//New Player DeltaDNA Event
		if(Config.DELTA_DNA_EVENT && !PlayerPrefs.HasKey("DeltaDNAEventNewPlayer")){
			// The newPlayer event is sent once per install. The marker key is set and saved right
			// after sending, so later launches skip it. The test-mode DeleteAll above removes the
			// marker, so the event is sent again on that launch.
			DeltaDNA.EventBuilder optionalParams = new DeltaDNA.EventBuilder().
				AddParam("clientVersion", BundleVersionBindings.BundleVersion).
				AddParam("userCountry", Application.systemLanguage.ToString()).
				AddParam("uniqueTracking", DeltaDNA.SDK.Instance.UserID);

			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("newPlayer", optionalParams);
			PlayerPrefs.SetInt("DeltaDNAEventNewPlayer", 1);
			PlayerPrefs.Save();
		}

        // Each default is written only when its key is absent, so values already stored by the
        // player survive every launch. BGM and FX both start at 1.
        if (!PlayerPrefs.HasKey("BGMConfig"))
        {
            PlayerPrefs.SetInt("BGMConfig", 1);
        }

        if (!PlayerPrefs.HasKey("FXConfig"))
        {
            PlayerPrefs.SetInt("FXConfig", 1);
        }

        // The rating status and the remind time are seeded together on first run. The remind time
        // is the current DateTime.Now.Ticks (100-nanosecond units) stored as a float.
        if (!PlayerPrefs.HasKey("APPLE_RATING_STS"))
        {
            PlayerPrefs.SetInt("APPLE_RATING_STS", 0);
            PlayerPrefs.SetFloat("APPLE_RATING_REMIND", DateTime.Now.Ticks);
        }

        // Here the tutorial status starts at 1, while the claim flags below start at 0.
        if (!PlayerPrefs.HasKey("TUTORIAL_STS"))
        {
            PlayerPrefs.SetInt("TUTORIAL_STS", 1);
        }

        if (!PlayerPrefs.HasKey("TUTORIAL_CLAIM_GEM"))
        {
            PlayerPrefs.SetInt("TUTORIAL_CLAIM_GEM", 0);
        }

        if (!PlayerPrefs.HasKey("GET_CLAIM_GEM"))
        {
            PlayerPrefs.SetInt("GET_CLAIM_GEM", 0);
        }
        
        if (!PlayerPrefs.HasKey("IS_NEW_ACHIEVEMENT"))
        {
            PlayerPrefs.SetInt("IS_NEW_ACHIEVEMENT", 0);
        }

        if (!PlayerPrefs.HasKey("ACHIEVEMENT_COUNT"))
        {
            PlayerPrefs.SetInt("ACHIEVEMENT_COUNT", 0);
        }

        if (!PlayerPrefs.HasKey("GUEST_MODE_CHECK"))
        {
            PlayerPrefs.SetInt("GUEST_MODE_CHECK", 0);
        }

        if (!PlayerPrefs.HasKey("REVIEW_CHECK_FIRST_TIME"))
        {
            PlayerPrefs.SetInt("REVIEW_CHECK_FIRST_TIME", 0);
        }

        // Unlike its neighbours, this key is stored as the string "0", so readers must use
        // GetString to get the stored value.
        if (!PlayerPrefs.HasKey("REVIEW_TIME_DAY"))
        {
            PlayerPrefs.SetString("REVIEW_TIME_DAY", "0");
        }


        if (!PlayerPrefs.HasKey("REVIEW_DONE"))
        {
            PlayerPrefs.SetInt("REVIEW_DONE", 0);
        }

        if (!PlayerPrefs.HasKey("COUNT_HEART_SHOP"))
        {
            PlayerPrefs.SetInt("COUNT_HEART_SHOP", 0);
        }

        if (!PlayerPrefs.HasKey("COUNT_CHECK_POPUP_PACKAGE_BUDDLE"))
        {
            PlayerPrefs.SetInt("COUNT_CHECK_POPUP_PACKAGE_BUDDLE", 0);
        }

        if(!PlayerPrefs.HasKey("ADS_ALREADY_BOUGHT"))
        {
            PlayerPrefs.SetInt("ADS_ALREADY_BOUGHT", 0);
        }

        // One Save call flushes every default written above to disk at once, instead of waiting
        // for Unity's save when the app quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Copies each named field from the attribution JSON into a parameter with an "afAttr" prefix,
    /// then sends them all as a single "appsFlyerAttribution" event. For example,
    /// data["media_source"] becomes afAttrMediaSource.
    /// </summary>
    public void loadAppsflyerDataCallback(JSONData data){
        DeltaDNA.EventBuilder optionalParams = new DeltaDNA.EventBuilder().
            AddParam("afAttrStatus", data["af_status"]).
                AddParam("afAttrMessage", data["af_message"]).
            AddParam("afAttrMediaSource", data["media_source"]).
                AddParam("afAttrCampaign", data["campaign"]).
            AddParam("afAttrClickID", data["clickid"]).
                AddParam("afAttrSiteID", data["af_siteid"]).
            AddParam("afAttrSub1", data["af_sub1"]).
                AddParam("afAttrSub2", data["af_sub2"]).
            AddParam("afAttrSub3", data["af_sub3"]).
                AddParam("afAttrSub4", data["af_sub4"]).
            AddParam("afAttrSub5", data["af_sub5"]).
                AddParam("afAttrClickTime", data["click_time"]).
            AddParam("afAttrInstallTime", data["install_time"]).
                AddParam("afAttrAgency", data["agency"]).
            AddParam("afAttrIsFacebook", data["is_fb"]).
                AddParam("afAttrAdgroupName", data["adgroup"]).
            AddParam("afAttrAdgroupID", data["adgroup_id"]).
                AddParam("afAttrCampaignID", data["campaign_id"]).
            AddParam("afAttrAdsetName", data["adset"]).
            AddParam("afAttrAdsetID", data["adset_id"]).
            AddParam("afAttrAdID", data["ad_id"]);
        Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("appsFlyerAttribution", optionalParams);

    }

    /// <summary>
    /// Start runs after all Awake calls, so the config tables, overlay and analytics already exist
    /// when FB initialisation starts here.
    /// </summary>
    void Start()
    {
        StartCoroutine(initSNS());
    }

    /// <summary>
    /// Waits until the end of the first frame, then hands initStoreProduct to FBConnect as the
    /// callback. The data fetches therefore wait for FB initialisation to report back.
    /// </summary>
    IEnumerator initSNS()
    {
        yield return new WaitForEndOfFrame();
        FBConnect.CallFBInit(initStoreProduct);
    }

    /// <summary>
    /// Invoked through the FB init callback. It records app activation with FB, then starts the
    /// shared data fetches.
    /// </summary>
    void initStoreProduct()
    {
        FB.ActivateApp();
        retrieveInitialData();
    }

    /// <summary>
    /// Being static, this can run without an InitBase instance. PushEngine.Init is called before
    /// registerDeviceToken on the same singleton. The remaining fetches are started one after
    /// another with no callbacks passed, so this method returns without waiting for their results.
    /// </summary>
    public static void retrieveInitialData()
    {
        Singleton<PushEngine>.instance.Init();
        Singleton<PushEngine>.instance.registerDeviceToken();
        FacebookProfile.retrieveProfile();
        ProductEngine.instance.RetrieveProducts();
        Singleton<FruitListEngine>.instance.retrieveFruitList(null);
        Singleton<MessageEngine>.instance.retrieveMessages(null);
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, null);
        Singleton<ItemEngine>.instance.retrieveItemConversion("gem", null);
    }
}

/// <summary>
/// Static holder for one loading overlay shared by all scenes. init must run first; ShowLoading and
/// HideLoading then toggle the overlay with fades.
/// </summary>
public class LoadingManager
{
    /// <summary>
    /// Stays null until init runs, and every public method except SetInactive checks it before
    /// doing anything. blackBG, bg and loadingIcon are cached from this object once; behidePanel is
    /// created on demand.
    /// </summary>
    public static GameObject loadingManager;
    static BlackBG blackBG;
    static dfSlicedSprite bg;
    static GameObject loadingIcon;
    static GameObject behidePanel;
    public LoadingManager()
    {
    }

    /// <summary>
    /// Calling this again does nothing while the overlay exists, so the enable argument only takes
    /// effect on the first call.
    /// </summary>
    public static void init(bool enable = false)
    {
        if (loadingManager == null)
        {
            loadingManager = UnityEngine.Object.Instantiate(BundleManager.LoadPrefab("Loading_Manager_Prefab", "CommonBase/Overlay"), Vector3.zero, Quaternion.identity) as GameObject;
            // Keeps the overlay alive across scene loads, which is why init creates it only once.
            UnityEngine.Object.DontDestroyOnLoad(loadingManager);
            // bg is the sliced sprite on the same object as BlackBG; ShowLoading switches its
            // sprite name.
            blackBG = loadingManager.GetComponentInChildren<BlackBG>();

            bg = blackBG.GetComponent<dfSlicedSprite>();
            Animator animator = loadingManager.GetComponentInChildren<Animator>();
            loadingIcon = animator.gameObject;
            // Every icon renderer starts fully transparent, so the icon is invisible until
            // ShowLoading fades it to alpha 1 over 0.4 seconds. Reading .material gives each
            // renderer its own material instance.
            Renderer[] renderers = loadingIcon.GetComponentsInChildren<Renderer>();
            foreach (Renderer _renderer in renderers)
            {
                Color tmp = _renderer.material.color;
                tmp.a = 0f;
                _renderer.material.color = tmp;
            }

            loadingManager.SetActive(enable);
        }
    }

    /// <summary>
    /// Does nothing before init. behidePanel is created only when absent, so repeated calls reuse
    /// one panel until HideLoading destroys it. The opaque flag selects the "black2" or "brown"
    /// sprite and is also passed to fadeIn.
    /// </summary>
    public static void ShowLoading(bool opaque = false)
    {
        if (loadingManager != null)
        {
            if (behidePanel == null)
            {
                behidePanel = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Map/BehideCanvas")) as GameObject;
            }
            bg.SpriteName = (opaque ? "black2" : "brown");
            loadingManager.SetActive(true);
            blackBG.fadeIn(opaque);
            iTween.FadeTo(loadingIcon, 1.0f, 0.4f);
        }
    }

    /// <summary>
    /// The overlay is not deactivated here. SetInactive is passed as the fadeOut callback, so the
    /// overlay stays active until the fade finishes. The icon fades out in 0.2 seconds, half the
    /// time it takes to fade in.
    /// </summary>
    public static void HideLoading()
    {
        if (loadingManager != null)
        {
            UnityEngine.Object.Destroy(behidePanel);
            blackBG.fadeOut(false, SetInactive);
            iTween.FadeTo(loadingIcon, 0f, 0.2f);
        }
    }

    /// <summary>
    /// Used as the callback at the end of fadeOut in HideLoading, so it expects init to have
    /// already created loadingManager.
    /// </summary>
    public static void SetInactive()
    {
        loadingManager.SetActive(false);
    }
}
