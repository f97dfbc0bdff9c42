/*
 * Empty behaviour: its Start and Update hooks do nothing.
 */
using UnityEngine;
using System.Timers;

public class Parallaxing : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
}
