/*
 * Plays one audio clip on this object's AudioSource, configured through write-only properties.
 * Each Update copies the clip, loop flag and volume to the source, mutes it from the BGMConfig or
 * FXConfig preference according to the sound type, and starts playback once when Play or
 * PlayDelayed has been set.
 */
using UnityEngine;

public class GameSound : MonoBehaviour {

    AudioClip clip;
    AudioSource sound;
    float delayed;
    float volume;
    int type;
    bool isPlay;
    bool playloop;
    bool isDestroy;
    bool isPlayDelayed;

    /// <summary>
    /// Defaults are a background-music sound at volume 0.6 that destroys itself once silent.
    /// </summary>
    void Awake()
    {
        isDestroy = true;
        isPlay = false;
        isPlayDelayed = false;
        playloop = false;
        delayed = 0.0f;
        volume = 0.6f;
        type=CommonConfig.BGM_MODE;
        sound=GetComponent<AudioSource>();
    }
    // Update is called once per frame
    void Update()
    {
        sound.clip = clip;
        sound.loop = playloop;
        sound.volume = volume;


        if (type == CommonConfig.BGM_MODE)
        {
            // The source is audible only when the matching preference is exactly 1; a missing key
            // reads as 0 and mutes.
            sound.mute = (PlayerPrefs.GetInt("BGMConfig") == 1) ? false : true;
        }
        else if (type == CommonConfig.FX_MODE)
        {
            sound.mute = (PlayerPrefs.GetInt("FXConfig") == 1) ? false : true;
        }

        if (isPlay)
        {
            sound.Play();
            isPlay = false; //set false to avoid play()
        }

        if (isPlayDelayed)
        {
            sound.PlayDelayed(delayed);
            isPlayDelayed = false;  //set false to avoid play()
        }

        // Unless SoundDestroy is set false, the object is destroyed on the first frame the source
        // is not playing. Callers therefore set the clip and Play before the first Update runs.
        if (isDestroy && !sound.isPlaying)
        {
            Destroy(gameObject);
        }
    }


    public int SoundType
    {
        set { type = value; }
    }

    public float SoundVolume
    {
        set { volume = value; }
    }

    public bool SoundLoop
    {
        set { playloop = value; }
    }

    public bool SoundDestroy
    {
        set { isDestroy = value; }
    }

    public bool PlayDelayed
    {
        set { isPlayDelayed = value; }
    }

    public bool Play
    {
        set { isPlay = value; }
    }

    public AudioClip SoundClip
    {
        set { clip = value; }
    }

    public float SoundDelayed
    {
        set { delayed = value; }
    }
}
