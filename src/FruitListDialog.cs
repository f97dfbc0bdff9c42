/*
 * Manages the achievement list popup. During the gem-claim tutorial, the close button starts
 * disabled. RemoveDialog plays the second child position tween and destroys the grandparent object
 * half a second later.
 */
using UnityEngine;
using System.Collections;

public class FruitListDialog : MonoBehaviour {
	
	private dfPanel _panel;
	private dfTweenVector3[] tweenVector3;

	public GameObject _close;
	private dfButton _closeButton;

	public void Awake() {
		_panel = GetComponent<dfPanel> ();
		tweenVector3 = _panel.GetComponentsInChildren<dfTweenVector3> ();
		_closeButton = _close.GetComponent<dfButton>();
	}

	public void Start() {

		if (PlayerPrefs.GetInt ("TUTORIAL_CLAIM_GEM") == 1) {
			_closeButton.IsEnabled = false;
		}
	}

	public void RemoveDialog() {
		// Requires at least two dfTweenVector3 children.
		tweenVector3[1].Play ();
		StartCoroutine (DestroyFruitDetailDialog ());
	}

	IEnumerator DestroyFruitDetailDialog() {
		yield return new WaitForSeconds (0.5f);
		Destroy(_panel.transform.parent.gameObject.transform.parent.gameObject);
	}
}
