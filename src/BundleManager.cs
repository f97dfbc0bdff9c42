using LitJson;
using SmartLocalization;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;
using UnityEngine;

public class Bundle
{
    public string url;
    public string bundleKey;
    public int version;
}

public class BundleManager : Singleton<BundleManager>
{
    public string bundleName = string.Empty;
    public string prefabToLoad = string.Empty;

    public dfProgressBar progressBar;
    public dfLabel loadingLabel;

    static int version = 0;

    ArrayList bundlesToDownload;
    WWW www;
    int currentBundle;

    static Callback openBundleSuccessCallback;

    public static List<string> descriptionHints = new List<string>();
    public static Dictionary<string, AssetBundle> bundleList = new Dictionary<string, AssetBundle>();

    void Awake()
    {

        #region Login Game Center
        if ((!PlayerPrefs.HasKey("GameCenter_Login")) || (PlayerPrefs.GetInt("GameCenter_Login") == 1))
        {
            PlayerPrefs.SetInt("GameCenter_Login", 0);//0: Login, 1: Stop login
            PlayerPrefs.Save();

            //Game_Center (Android: Google play connect)          			
            GooglePlayConnection.instance.connect();
            GooglePlayConnection.instance.addEventListener("player_connected", new DataEventHandlerFunction(GameCenterEngine.playerAuthenticated));
        }
        else
        {
            if (!PlayerPrefs.HasKey("Day_GameCenter_Login"))
            {
                DateTime now = System.DateTime.Now;
                DateTime nextLoginDay = new DateTime(now.Ticks);
                nextLoginDay = nextLoginDay.AddDays(CommonConfig.GAMECENTER_DAYS);
                PlayerPrefs.SetFloat("Day_GameCenter_Login", nextLoginDay.Ticks);
                PlayerPrefs.Save();
            }
            else
            {
                DateTime now = new DateTime(System.DateTime.Now.Ticks);
                DateTime nextLoginDay = new DateTime((long)PlayerPrefs.GetFloat("Day_GameCenter_Login"));

                if (now.Ticks >= nextLoginDay.Ticks)
                {
                    //Game_Center (Android: Google play connect)
                    GooglePlayConnection.instance.connect();
                    GooglePlayConnection.instance.addEventListener("player_connected", new DataEventHandlerFunction(GameCenterEngine.playerAuthenticated));
                    PlayerPrefs.DeleteKey("Day_GameCenter_Login");
                    PlayerPrefs.Save();
                }
            }
        }
        #endregion

        if (progressBar == null)
            progressBar = GameObject.FindGameObjectWithTag("LoadingProgress").GetComponent<dfProgressBar>();
        if (loadingLabel == null)
            loadingLabel = GameObject.FindGameObjectWithTag("LoadingLabel").GetComponent<dfLabel>();

        TutorialEngine.instance.addTutorial();
    }

    void Start()
    {
        startDownloadingAsset();
    }

    void startDownloadingAsset()
    {
        int groupVersion = int.Parse(CommonConfig.GROUP_VERSION);
        int currentGroupVersion = int.Parse(PlayerPrefs.GetString("CURRENT_GROUP_VERSION", "0"));
        if (Config.TEST_MODE && Config.CLEAR_ASSET_BUNDLE || groupVersion > currentGroupVersion)
        {
            LogManager.Log("Clear cache");
            Caching.CleanCache();
            PlayerPrefs.SetString("CURRENT_GROUP_VERSION", CommonConfig.GROUP_VERSION);
            PlayerPrefs.Save();
        }
        #region Task
        if (!PlayerPrefs.HasKey("01. Game launched - download started") && Config.FUSEBOXX_EVENT && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            int time = (int)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime);
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "01. Game launched - download started", "Time spent", time);
            PlayerPrefs.SetInt("01. Game launched - download started", 1);
            PlayerPrefs.Save();
        }
        #endregion
        checkBundleToDownload();
    }

    void Update()
    {
        if (www != null)
        {
            progressBar.Value = (int)(www.progress * 100);
            loadingLabel.Text = ((int)(www.progress * 100)).ToString() + "%  (" + currentBundle + "/" + bundlesToDownload.Count + ")";
        }
    }

    void OnGUI()
    {
    }
    public void checkBundleToDownload()
    {
        WWWForm form = new WWWForm();

        string buildTarget, compression;
        string language = PlayerInfo.CurrentLanguage;

#if UNITY_EDITOR
        buildTarget = "Android";
        compression = CommonConfig.ANDROID_COMPRESSION;

#elif UNITY_IOS
        buildTarget = "iPhone";
        compression = "PVRTC_RGBA4";
#else
        buildTarget = "Android";
        compression = CommonConfig.ANDROID_COMPRESSION;
#endif

        form.AddField("group_version", CommonConfig.GROUP_VERSION);
        form.AddField("build_target", buildTarget);
        form.AddField("resolution", ReplaceAtlasManager.ResolutionToReplace());
        form.AddField("language", language);
        form.AddField("compression", compression);

        string url = CommonConfig.API_URL + "route=game/asset/download_bundle";
        StartCoroutine(ServerEngine.ForcePostData(url, form, DoneCheckingBundle, false));
    }

    void DoneCheckingBundle(SimpleJSON.JSONNode data)
    {
        SimpleJSON.JSONArray json = data == null ? null : data["results"].AsArray;
        bundlesToDownload = new ArrayList();
        if (json != null)
        {
            foreach (SimpleJSON.JSONNode obj in json)
            {
                Bundle bundle = new Bundle();
                bundle.url = obj["url"].Value;
                bundle.version = obj["version"].AsInt;
                bundle.bundleKey = obj["bundle_key"].Value;
                LogManager.Log("download bundle key = " + bundle.bundleKey);
                bundlesToDownload.Add(bundle);
            }
        }
        LogManager.Log("download bundles length = " + bundlesToDownload.Count);
        currentBundle = 1;
        downloadBundles(0);
    }

    void downloadBundles(int bundleIndex)
    {
        LogManager.Log("bundleIndex = " + bundleIndex);
        currentBundle = bundleIndex + 1;
        StartCoroutine(downloadAsset(bundleIndex));
    }

    IEnumerator downloadAsset(int bundleIndex)
    {
        LogManager.Log("Loading");
        while (!Caching.ready)
        {
            LogManager.Log("Caching not ready");
            yield return null;
        }
        if (bundleIndex < bundlesToDownload.Count)
        {
            Bundle bundle = bundlesToDownload[bundleIndex] as Bundle;
            if (!bundleList.ContainsKey(bundle.bundleKey))
            {
                www = WWW.LoadFromCacheOrDownload(bundle.url, bundle.version);
                yield return www;

                if (www.error != null)
                {
                    // A failed bundle is left out and the loading goes on; its assets then load as null.
                    LogManager.Log("WWW download had an error: " + www.error);
                    www.Dispose();
                    www = null;
                    downloadBundles(++bundleIndex);
                    yield break;
                }
                AssetBundle assetBundle = www.assetBundle;
                bundleList.Add(bundle.bundleKey, assetBundle);
                www.Dispose();
                www = null;

                downloadBundles(++bundleIndex);
            }
            else
            {
                yield return null;
                downloadBundles(++bundleIndex);
            }
        }
        else
        {
            LoadMainLevel();
        }
    }

    void LoadMainLevel()
    {
        LogManager.Log("LoadMainLevel MainScreen");

        #region Task
        if (!PlayerPrefs.HasKey("02. Download of assets finished") && Config.FUSEBOXX_EVENT && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            int time = (int)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime);
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "02. Download of assets finished", "Time spent", time);
            PlayerPrefs.SetInt("02. Download of assets finished", 1);
            PlayerPrefs.Save();
        }
        #endregion

        Application.LoadLevelAsync("MainScreen");
    }

    delegate void Callback();
    delegate void PrefabCallback(GameObject gameObject);
    public delegate void AssetCallback(UnityEngine.Object toLoadObject);

    public static UnityEngine.Object LoadPrefab(string prefabName, string editorPath = "")
    {
        string[] bundleKeys = editorPath.Split('/');
        string bundleKey = "Prefabs_" + bundleKeys[0];
        if (editorPath.Equals(string.Empty))
            editorPath = "Prefabs/";
        else
            editorPath = "Prefabs/" + editorPath + "/";

        UnityEngine.Object prefabObject = Resources.Load(editorPath + prefabName);
        if (prefabObject != null)
            return prefabObject;

        AssetBundle bundle;
        if (!bundleList.TryGetValue(bundleKey, out bundle) || bundle == null)
        {
            LogManager.Log("asset bundle is null");
            return null;
        }
        prefabObject = bundle.Load(prefabName);
        return prefabObject;
    }

    public static IEnumerator LoadPrefabAsync(string prefabName, string editorPath, AssetCallback assetCallback)
    {
        string[] bundleKeys = editorPath.Split('/');
        string bundleKey = "Prefabs_" + bundleKeys[0];

        if (editorPath.Equals(string.Empty))
            editorPath = "Prefabs/";
        else
            editorPath = "Prefabs/" + editorPath + "/";

        ResourceRequest resourceRequest = Resources.LoadAsync(editorPath + prefabName);
        yield return resourceRequest;

        UnityEngine.Object prefabObject = resourceRequest.asset;

        if (prefabObject != null)
        {
            assetCallback(prefabObject);
        }
        else
        {
            AssetBundle bundle;
            if (!bundleList.TryGetValue(bundleKey, out bundle) || bundle == null)
            {
                LogManager.Log("asset bundle is null");
                yield break;
            }
            AssetBundleRequest request = bundle.LoadAsync(prefabName, typeof(GameObject));
            yield return request;
            prefabObject = request.asset;
            assetCallback(prefabObject);
        }
    }	

    public static AudioClip LoadAudioClip(string audioName, string editorPath = "")
    {
        if (editorPath.Equals(string.Empty))
            editorPath = "Sound/";
        else
            editorPath = "Sound/" + editorPath + "/";

        AudioClip audioClip = Resources.Load(editorPath + audioName) as AudioClip;
        if (audioClip != null)
            return audioClip;

        AssetBundle bundle;
        if (!bundleList.TryGetValue("Sound", out bundle) || bundle == null)
        {
            LogManager.Log("asset bundle is null");
            return null;
        }
        audioClip = bundle.Load(audioName, typeof(AudioClip)) as AudioClip;
        return audioClip;
    }
}
