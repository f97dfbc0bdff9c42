/*
 * Declares a serializable hand record (name, sprite, enable flag, buttons) and a behaviour whose
 * Start and Update are empty.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class TutorialHandInfo{
	public string hand_Name;
	public dfSlicedSprite hand_obj;
	public bool hand_Enable; 
	public dfButton[] disableButton;
}
public class TutorialHandPosition : MonoBehaviour {
	public System.Collections.ArrayList gg;
	public static bool checkOk;

	void Start () {
	}

	void Update () {
		
	}
}
