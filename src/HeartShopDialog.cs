using System.Collections;
using UnityEngine;

/// <summary>
/// Root script of the heart shop popup.
/// </summary>
public class HeartShopDialog : MonoBehaviour {
	private dfTweenVector3[] tweenVector3;

	public void Awake () {
		tweenVector3 = GetComponents<dfTweenVector3> ();
	}

	/// <summary>
	/// Index 1 is the closing tween, as on DailyBonusContainer.
	/// </summary>
	public void RemoveDialog(){
		if (tweenVector3.Length > 1) {
			tweenVector3[1].Play();
		}
		StartCoroutine(DestroyHeartShopDialog());
	}

	private IEnumerator DestroyHeartShopDialog(){
		// The wait lets the closing tween play before the whole root object is removed.
		yield return new WaitForSeconds(0.6f);
		Destroy(transform.root.gameObject);
	}
}
