/*
 * Starts looping world-map music at scene start and then runs the ads check. The clip comes from
 * the "BGM" asset bundle and is played through a freshly spawned GameSound prefab set up for
 * background music.
 */
using UnityEngine;

public class BgmMapSaga : MonoBehaviour {

	void Start () {
		BgmSound();
		TrackController.CheckAdsEvent();
	}
	
	// Update is called once per frame
	void Update () {}

	public void BgmSound()
	{		
		AudioClip bgmClip = BundleManager.LoadAudioClip("world_map","BGM");
		
		GameObject bgmSoundObj = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
		GameSound gameSound = bgmSoundObj.GetComponent<GameSound>();
		gameSound.SoundClip = bgmClip;
		gameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
		gameSound.SoundDestroy = false;
		gameSound.SoundLoop = true;
		gameSound.SoundType = CommonConfig.BGM_MODE;
		gameSound.Play = true;
	}
}
