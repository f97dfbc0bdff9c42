/*
 * Runs an opening logo sequence. The object stays active only when Config.LOGO_SHOT is false. The
 * first Update starts a coroutine that raises PlayEvent after that frame ends. Two public methods
 * each spawn a new GameSound that plays an opening BGM clip.
 */
using UnityEngine;
using System.Collections;

public class CompanyScript : MonoBehaviour {
    public delegate void AnimationEventHandler();

    public event AnimationEventHandler PlayEvent;				//动画播放完成事件	

    private GameSound sound;
    private AudioClip clip_1, clip_2;

    /// <summary>
    /// Ensures PlayEvent is raised once rather than on every Update.
    /// </summary>
    private bool isInit;
    private void Awake()
    {
        if (!Config.LOGO_SHOT)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        isInit = false;
    }

    private void Update()
    {
        //在下一帧播放动画
        if (!isInit)
        {
            isInit = true;
            StartCoroutine(doInvokePlayEvent());
        }
    }

    private IEnumerator doInvokePlayEvent()
    {
        // PlayEvent is invoked without a null check, so it must have a subscriber by the end of
        // this frame.
        yield return new WaitForEndOfFrame();
        // injectionScreen, in the same scene, subscribes in its Awake.
        PlayEvent();
    }

    public void Sound1Play()
    {
        // Each call instantiates a new GameSound object; the clip comes from the BGM bundle and
        // plays 0.4 above the configured volume.
        GameObject gameSoundObj = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
        sound = gameSoundObj.GetComponent<GameSound>();

        clip_1 = BundleManager.LoadAudioClip("openning_1", "BGM");

        sound.SoundClip = clip_1;
        sound.SoundDestroy = true;
        sound.SoundVolume = CommonConfig.SOUND_VOLUME + 0.4f;
        sound.SoundType = CommonConfig.BGM_MODE;
        sound.Play = true;
    }

    /// <summary>
    /// Same steps as Sound1Play, using the second opening clip held in a local variable.
    /// </summary>
    public void Sound2Play()
    {
        GameObject gameSoundObj = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
        GameSound gameSound = gameSoundObj.GetComponent<GameSound>();

        AudioClip clip_2 = BundleManager.LoadAudioClip("openning_2", "BGM");

        gameSound.SoundClip = clip_2;
        gameSound.SoundDestroy = true;
        gameSound.SoundVolume = CommonConfig.SOUND_VOLUME+0.4f;
        gameSound.SoundType = CommonConfig.BGM_MODE;
        gameSound.Play = true;
    }
}
