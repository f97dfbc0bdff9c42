/*
 * Play moves the pointer back and forth in a linear ping-pong loop. Each 0.4 s leg runs between
 * its current spot and a point 0.3 units up and right of this object.
 */
using UnityEngine;
using System.Collections;

public class HandPointer : MonoBehaviour {
	public GameObject pointer;
	private float moveTime;

	void Start () {
	}
	
	public void Play () {
		moveTime = 0.4f;
		Hashtable args =iTween.Hash("time",moveTime);
    	Vector3 position = getPosition();
    	args.Add("position", position);
    	args.Add("easetype", iTween.EaseType.linear);
    	args.Add("looptype", "pingPong");
    	iTween.MoveTo(pointer, args);
	}
	private Vector3 getPosition(){
		float x, y, z;
		x = this.transform.position.x+0.3f;
		y = this.transform.position.y+0.3f;
		z = this.transform.position.z;
		return new Vector3(x,y,z);
	}
}
