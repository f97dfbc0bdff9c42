/*
 * When its tween completes, unpauses the game and destroys the popup's root.
 */
using UnityEngine;

public class btnResume : MonoBehaviour {
	public void OnTweenCompleted() {
		Pause.isPause = false;
        Destroy(transform.root.gameObject);
	}
}
