/*
 * Shows the detail popup for one Fruit. The clicking cell sets fruit right after instantiation,
 * and Start, which runs later, uses it to gate the close button during the gem-claim tutorial.
 * RemoveDialog plays the exit tweens and destroys the popup's grandparent object half a second
 * later.
 */
using UnityEngine;
using System.Collections;

public class FruitDetailDialog : MonoBehaviour {
	
	private dfPanel _panel;
	public Fruit fruit;
	private dfTweenFloat[] tweenFloat;

	public GameObject _pointer;
	private dfSlicedSprite _slice;
	private dfTweenVector3 _tween;

	private dfControl[] _controls;
	
	public GameObject _close;
	private dfButton _closeButton;

	public dfSlicedSprite badgeBG;
	public void Awake() {
		_panel = GetComponent<dfPanel> ();
		tweenFloat = _panel.GetComponentsInChildren<dfTweenFloat> ();

		_slice = _pointer.GetComponent<dfSlicedSprite>();
		_tween = _pointer.GetComponent<dfTweenVector3>();

		_closeButton = _close.GetComponent<dfButton>();

	}

	public void Start() {
		if (PlayerPrefs.GetInt ("TUTORIAL_CLAIM_GEM") == 1) {

			if(fruit.getReward == true) {
				_closeButton.IsEnabled = true;
			}
			else {
				_slice.IsVisible = true;
				_tween.Play();
				_closeButton.IsEnabled = false;
			}
		}
	}

	public void RemoveDialog() {
		// Indexes the child tween array directly, so at least six dfTweenFloat children are
		// required.
		tweenFloat [3].Play ();
		tweenFloat [4].Play ();
		tweenFloat [5].Play ();
		StartCoroutine (DestroyFruitDetailDialog ());
	}
	
	IEnumerator DestroyFruitDetailDialog() {
		yield return new WaitForSeconds (0.5f);
		Destroy(_panel.transform.parent.gameObject.transform.parent.gameObject);
	}
}
