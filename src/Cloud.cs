/*
 * At start, moves this object back and forth along x by xOffset, each leg taking time seconds,
 * linearly and without end.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	public float xOffset;
	public float time;
	// Use this for initialization
	void Start () {
		iTween.MoveBy(gameObject, iTween.Hash ("x",xOffset, "time",time,
			"looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
	}
	
}
