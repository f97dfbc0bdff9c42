/*
 * Represents one cell in the achievement grid. SetData builds its Fruit once, and child components
 * read that Fruit in their Start. A click opens a detail popup carrying the Fruit, and an unlocked
 * fruit also plays a matching voice clip after half a second. During the gem-claim tutorial, only
 * the cell numbered "64" stays usable and receives the pointer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FruitCell : MonoBehaviour {

	private dfPanel _panel;
	public Fruit fruit;
	private float timeSec;
	private GameObject _pointer;
	private dfSlicedSprite _slice;
	private dfTweenVector3 _tween;

	public void Awake() {
		_panel = GetComponent<dfPanel> ();
		// Every cell looks up the same object tagged LockEffect, so the pointer is shared across
		// all cells.
		_pointer = GameObject.FindGameObjectWithTag ("LockEffect") ;
		_slice = _pointer.GetComponent<dfSlicedSprite>();
		_tween = _pointer.GetComponent<dfTweenVector3>();
		timeSec = 0.5f;
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		GameObject detailPopup = (GameObject)Instantiate( BundleManager.LoadPrefab("Popup_FruitDetail_Prefab", "CommonPopup") );
		detailPopup.GetComponentInChildren<FruitDetailDialog> ().fruit = fruit;
		if (fruit.hasUnlock) {
			// The sound index is the title's position in the name list plus one. A title at index
			// 2 plays sound 3, and the sound is skipped if that index is out of range.
			for (int i = 0; i < CommonConfig.CHARACTER_NAME_DICTIONARY.Count; ++i) {
				if (fruit.title == CommonConfig.CHARACTER_NAME_DICTIONARY [i]) {
					int number = i + 1;
					while (number < CommonConfig.SOUND_DICTIONARY.Count) {
						StartCoroutine (playSoundDelay (	CommonConfig.SOUND_DICTIONARY[number]));
						break;
					}
				}
			}
		}
	}

	private IEnumerator playSoundDelay(string fruitSound) {
		yield return new WaitForSeconds (timeSec);
		playSoundFruit (fruitSound);
	}

	public void SetData(string achievement_id, string title, string description, string image, bool hasUnlock,string number, string gem, bool getReward) {
		// Only the first call takes effect; later calls leave the existing Fruit unchanged.
		if (fruit == null) {
			fruit = new Fruit (achievement_id, title, description, image, hasUnlock, number, gem, getReward);

			if(PlayerPrefs.GetInt("TUTORIAL_CLAIM_GEM") == 1) {

				if(number == "64") {
					_panel.Opacity = 1f;
					_panel.IsEnabled = true;

					_pointer.transform.parent = _panel.transform;
					_pointer.transform.position = _panel.transform.position;
					// The shared pointer is moved onto this cell, and WaitDelay raises its ZOrder
					// to 8 a tenth of a second later.
					StartCoroutine("WaitDelay");
			
					_slice.IsVisible = true;
					_tween.Play();
				}
				else {
					_panel.Opacity = 0.5f;
					_panel.IsEnabled = false;
				}
			}
		}
	}

	IEnumerator WaitDelay() {
		yield return new WaitForSeconds(0.1f);
		_slice.ZOrder = 8;
	}


	public void playSoundFruit(string fruitSound){

		AudioClip sound = BundleManager.LoadAudioClip (fruitSound, "Voice");
		GameObject gameSoundObj = (GameObject)Instantiate(Resources.Load("Prefabs/GameSound"));
		GameSound gameSound = gameSoundObj.GetComponent<GameSound>();

		gameSound.SoundClip = sound;
		//FRuit SounEffect > BGM + 1
		gameSound.SoundVolume = CommonConfig.SOUND_VOLUME + 1;
		gameSound.SoundDestroy = true;
		gameSound.SoundType = CommonConfig.FX_MODE;
		gameSound.Play = true;

	}
}
