/*
 * Empty behaviour; both Start and Update do nothing.
 */
using UnityEngine;

public class DisableLocalized : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
}
