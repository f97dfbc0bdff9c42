/*
 * Plays the story cut scene for the zone stored in PlayerPrefs, with looping background music,
 * then loads the Map scene. Zone 1 shows a list of prefabs one after another, each for its own
 * time: WaitStoryListEnd waits, advances the index and calls playCutSceneZone again. Zones 2 and 3
 * show a single prefab, and WaitStoryEnd loads Map after its time. Start also records a
 * first-session analytics step once, guarded by a PlayerPrefs key.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class CutScene : MonoBehaviour
{
    private int zoneID;
    private GameObject story;
    private float delay;
    /// <summary>
    /// Position in the zone 1 prefab and time arrays. Only WaitStoryListEnd advances it, and
    /// nothing resets it.
    /// </summary>
    private int indexOfListPrefabs;
    /// <summary>
    /// Used as the number of zone 1 entries; it is set only on the zone 1 path.
    /// </summary>
    private int listPrefabsCount;

    // Use this for initialization
    void Start()
    {
        playCutSceneZone(PlayerPrefs.GetInt(CommonConfig.STORY_ZONE_KEY));
        BgmSound();
        // The step is sent only when the key is absent, a tracked session started and this is
        // session 1. Saving the key afterwards stops it from being sent again.
        if (!PlayerPrefs.HasKey("07. Video started") && TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1)
        {
            // Time spent is the current timestamp minus the first-run timestamp, cast to float.
            Singleton<TrackController>.instance.sendEvent("First session", "Steps", "07. Video started", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
            PlayerPrefs.SetInt("07. Video started", 1);
            PlayerPrefs.Save();
        }
    }

    private void playCutSceneZone(int zoneId)
    {
        zoneID = zoneId;
        // Any zone other than 1, 2 or 3 instantiates nothing and starts no coroutine, so nothing
        // here ever leaves the scene.
        if (zoneId == 1)
        {
            story = Instantiate(BundleManager.LoadPrefab(CommonConfig.STORY_PREFAB_ZONE_1[indexOfListPrefabs], "Saga1")) as GameObject;
            delay = CommonConfig.STORY_PREFAB_TIME_ZONE_1[indexOfListPrefabs];
            // The count is read from the time array, and the same index is used for both the
            // prefab and the time arrays.
            listPrefabsCount = CommonConfig.STORY_PREFAB_TIME_ZONE_1.Length;
            StartCoroutine("WaitStoryListEnd");
        }
        else if (zoneId == 2)
        {
            story = Instantiate(BundleManager.LoadPrefab(CommonConfig.STORY_PREFAB_ZONE_2, "Saga2")) as GameObject;
            delay = CommonConfig.STORY_PREFAB_TIME_ZONE_2;
            StartCoroutine("WaitStoryEnd");
        }
        else if (zoneId == 3)
        {
            story = Instantiate(BundleManager.LoadPrefab(CommonConfig.STORY_PREFAB_ZONE_3, "Saga3")) as GameObject;
            delay = CommonConfig.STORY_PREFAB_TIME_ZONE_3;
            StartCoroutine("WaitStoryEnd");
        }
    }

    private IEnumerator WaitStoryEnd()
    {
        yield return new WaitForSeconds(delay);
        Application.LoadLevel("Map");
    }

    private IEnumerator WaitStoryListEnd()
    {
        yield return new WaitForSeconds(delay);
        // Example with three entries: after the first and second waits the index becomes 1 and
        // then 2, and the next prefab plays. After the third wait it reaches 3 and Map loads.
        indexOfListPrefabs++;
        if (indexOfListPrefabs >= listPrefabsCount)
        {
            // This is the same key SkipButtonEvents checks and sets. Whichever of finishing or
            // skipping happens first records its event, and the other is not sent.
            if (!PlayerPrefs.HasKey("08. Video finished or skipped") && TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1)
            {
                Singleton<TrackController>.instance.sendEvent("First session", "Steps", "08. Video finished", "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                PlayerPrefs.SetInt("08. Video finished or skipped", 1);
                PlayerPrefs.Save();
            }
            DestroyImmediate(this.story);
            Application.LoadLevel("Map");
        }
        else
        {
            DestroyImmediate(this.story);
            // Frees assets no longer referenced by the destroyed prefab before the next entry is
            // loaded.
            Resources.UnloadUnusedAssets();
            playCutSceneZone(zoneID);
        }
    }

    public void BgmSound()
    {

        AudioClip bgm = BundleManager.LoadAudioClip("BGM_cutscene_01", "BGM");
        // Builds a GameSound from the prefab and has it loop the cut scene track. SoundDestroy is
        // false here, while GameOver's one-shot effects set it true.
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
        GameSound gs = go.GetComponent<GameSound>();
        gs.SoundClip = bgm;
        gs.SoundVolume = CommonConfig.SOUND_VOLUME;
        gs.SoundDestroy = false;
        gs.SoundLoop = true;
        gs.SoundType = CommonConfig.BGM_MODE;
        gs.Play = true;
    }
}
