/*
 * Disables every dfTweenVector3 and Animator on this object and its children once at start, but
 * only when the animation level setting is below 3.
 */
using UnityEngine;

public class AutoSetAnimation : MonoBehaviour {
	void Start(){
		if(CommonConfig.ANIMATION_LEVEL < 3){
			dfTweenVector3[] animations = GetComponentsInChildren<dfTweenVector3>();
			foreach(dfTweenVector3 animation in animations){
				animation.enabled = false;
			}
			Animator[] animators = GetComponentsInChildren<Animator>();
			foreach(Animator animator in animators){
				animator.enabled = false;
			}
		}
	}
}
