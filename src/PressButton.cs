/*
 * Gives a dfControl press feedback: on mouse down it plays a shared click clip through a spawned
 * GameSound and shrinks the control, and on mouse up it restores the saved size.
 */
using UnityEngine;

public class PressButton : MonoBehaviour
{
    private Vector3 originalScale;
    private Vector3 pressedScale;
    private dfControl self;

    public float scale;
    public bool onlineOnly;
    
    /// <summary>
    /// Static, so the clip is loaded once and shared by every instance.
    /// </summary>
    static AudioClip clip;

    void Start()
    {

        // In offline mode, buttons marked onlineOnly deactivate themselves.
        if (Config.OFFLINE_MODE && onlineOnly)
        {
            gameObject.SetActive(false);
        }

        // Overwrites any inspector value with 0.9.
        scale = 0.9f;
        self = GetComponent<dfControl>();
        if (clip == null)
        {
            clip = BundleManager.LoadAudioClip("click","SFX");
        }
    }

    void OnMouseDown()
    {
        originalScale = self.Size;
        pressedScale = self.Size.Scale(scale, scale);

        GameObject g = Instantiate(Resources.Load(("Prefabs/GameSound"))) as GameObject;
        GameSound sound = g.GetComponent<GameSound>();

        sound.SoundClip = clip;
        sound.SoundVolume = CommonConfig.SOUND_VOLUME;
        sound.SoundDestroy = true;
        sound.SoundType = CommonConfig.FX_MODE;
        sound.Play = true;


        self.Size = pressedScale;
    }

    void OnMouseUp()
    {
        self.Size = originalScale;
    }
}
