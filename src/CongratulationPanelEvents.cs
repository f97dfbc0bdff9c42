/*
 * Runs the prize reveal panel. Awake caches the child item sprite, the name label, the fade and
 * rotation tweens and a scene object found by name, and Start turns the effects off. setShow
 * switches the panel, the rotating effect and that scene object together, and plays the gift sound
 * when showing; setItemImage and setItemName fill in the prize.
 */
using UnityEngine;

public class CongratulationPanelEvents : MonoBehaviour
{

    private dfPanel _panel;
    private itemEvents itemSprite;
    private nameItemLabelEvents nameItem;
    private dfTweenFloat CongratPanelFadeOut;
    private dfTweenRotation effectOraRotation;
    private GameObject ribbonEffect;

    public CongratulationPanelEvents() { }

    public void Awake()
    {
        _panel = GetComponent<dfPanel>();
        itemSprite = _panel.GetComponentInChildren<itemEvents>();
        nameItem = _panel.GetComponentInChildren<nameItemLabelEvents>();
        CongratPanelFadeOut = GetComponent<dfTweenFloat>();
        effectOraRotation = GetComponentInChildren<dfTweenRotation>();
        // Looked up by name across the whole scene, not under this panel, so the object must exist
        // when Awake runs.
        ribbonEffect = GameObject.Find("mushrooms_effect").gameObject;
    }

    public void Start()
    {
        ribbonEffect.SetActive(false);
        effectOraRotation.Stop();
    }

    public void setShow(bool isShow)
    {
        if (isShow)
        {
            effectOraRotation.Play();
            ribbonEffect.SetActive(true);
            _panel.IsVisible = true;
            PlaySound();
        }
        else
        {
            _panel.IsVisible = false;
            ribbonEffect.SetActive(false);
            effectOraRotation.Stop();
        }
    }

    public void PlaySound()
    {
        AudioClip _clip = BundleManager.LoadAudioClip("gift", "SFX");
        GameObject soundObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));

        GameSound gameSound = soundObject.GetComponent<GameSound>();
        gameSound.SoundClip = _clip;
        // Plays one step above the configured effect volume, while the invite reward sound uses
        // the plain value.
        gameSound.SoundVolume = CommonConfig.SOUND_VOLUME + 1;
        gameSound.SoundDestroy = true;
        gameSound.SoundType = CommonConfig.FX_MODE;
        gameSound.Play = true;
    }

    public void setItemImage(string imageName)
    {
        itemSprite.setSpriteImage(imageName);
    }

    public void setItemName(string name)
    {
        nameItem.setText(name);
    }

    public void playAnimationFadeIn()
    {
        CongratPanelFadeOut.Play();
    }

}
