/*
 * Runs a fade overlay. Awake picks out the tweens named FadeIn and FadeOut on this object. The
 * fade methods set a tween's length, stop the opposite tween and raise an event for subscribers.
 * When a fade-out finishes, it runs a one-shot callback if one was given and otherwise destroys
 * the whole root object.
 */
using UnityEngine;

public class BlackBG : MonoBehaviour {
	static float defaultFadeInLength = 0.4f;
	static float defaultFadeOutLength = 0.2f;

	public delegate void PopupEventHandler();
	
	public event PopupEventHandler fadeInStarted;		//淡入开始
	public event PopupEventHandler fadeOutStarted;
	public PopupEventHandler fadeCompletedCallback;	//淡出完成
	
	private dfTweenFloat[] tweenFloatList;		//透明度动画
	private dfTweenFloat fadeInTween;
	private dfTweenFloat fadeOutTween;

	public void Awake () {
		tweenFloatList = GetComponents<dfTweenFloat>();
		foreach(dfTweenFloat tween in tweenFloatList) {
			if (tween.TweenName == "FadeIn") {
				fadeInTween = tween;				
			}
			else if (tween.TweenName == "FadeOut") {
				fadeOutTween = tween;
			}
		}
	}
	
	/// <summary>
	/// Does nothing at all when no handler is subscribed to fadeInStarted; passing instantaneous
	/// sets the tween length to zero.
	/// </summary>
	public void fadeIn(bool instantaneous) {
		if (fadeInStarted != null) {
			if (fadeInTween != null) {
				if (fadeOutTween != null) {
					fadeOutTween.Stop();
				}
				if (instantaneous) {
					fadeInTween.Length = 0.0f;
				}
				else {
					fadeInTween.Length = defaultFadeInLength;
				}
			}
			fadeInStarted();
		}
	}
	/*
	* 淡出
	*/
	public void fadeOut(bool instantaneous, PopupEventHandler fadeCompletedCallback = null) {
		// The stored callback is replaced on every call, so passing null clears a callback left by
		// an earlier fade-out.
		this.fadeCompletedCallback = fadeCompletedCallback;
		if (fadeOutStarted != null) {
			if (fadeOutTween != null) {
				if (fadeInTween != null) {
					fadeInTween.Stop();
				}
				if (instantaneous) {
					fadeOutTween.Length = 0.0f;
				}
				else {
					fadeOutTween.Length = defaultFadeOutLength;
				}
			}
			fadeOutStarted();
		}
		else {
			// With no subscriber, the fade-out completes at once, running the callback or
			// destroying the root.
			onFadeOutCompleted();
		}
	}
	
	/*
	* 淡出完成
	*/
	public void onFadeOutCompleted() {
		if (fadeCompletedCallback != null) {
			fadeCompletedCallback();
		}
		else {
			destroy();
		}
	}
	
	public void destroy() {
		Destroy(transform.root.gameObject);
	}
}
