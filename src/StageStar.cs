/*
 * Shows one result star: setStar starts a coroutine that, on first use, spawns the star effect
 * under this object and hides its animator, then after the given delay plays the star sound and
 * shows the animator if the star was earned.
 */
using UnityEngine;
using System.Collections;

public class StageStar : MonoBehaviour {

	private Animator animator;

    public void setStar(bool isStar, float delay)
    {
        StartCoroutine(doSetStar(isStar, delay));
    }

    IEnumerator doSetStar(bool isStar, float delay)
    {
        // The effect is created once per object; later calls reuse the cached animator.
        if (animator == null)
        {
            yield return new WaitForEndOfFrame();
            GameObject starObject = Instantiate(BundleManager.LoadPrefab("FXstargame","CommonEffect")) as GameObject;
			starObject.transform.parent = transform;
			starObject.transform.localPosition = Vector3.zero;

			animator = GetComponentInChildren<Animator>();
            animator.gameObject.SetActive(false);

        }

        if (isStar)
        {
            yield return new WaitForSeconds(delay);
            playSoundStar();
            animator.gameObject.SetActive(true);
        }

    }
    
    public void playSoundStar()
    {
        AudioClip myClip = BundleManager.LoadAudioClip("sfx_star", "SFX");
        GameObject soundObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
        GameSound gameSound = soundObject.GetComponent<GameSound>();
        gameSound.SoundClip = myClip;
        gameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
        gameSound.SoundDestroy = true;
        gameSound.SoundType = CommonConfig.FX_MODE;
        gameSound.Play = true;
    }
}
