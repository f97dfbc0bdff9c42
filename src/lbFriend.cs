/*
 * Empty behaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class lbFriend : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
