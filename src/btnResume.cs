using UnityEngine;

/// <summary>
/// Resume clears the pause flag and destroys the popup after its tween; a click ends it the same way.
/// </summary>
public class btnResume : MonoBehaviour {
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		OnTweenCompleted();
	}

	public void OnTweenCompleted() {
		Pause.isPause = false;
        Destroy(transform.root.gameObject);
	}
}
