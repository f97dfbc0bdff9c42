/*
 * Caches this object's dfLabel in Awake, and setText then replaces the label's whole text.
 */
using UnityEngine;
using System;

public class DetailLabelEvents : MonoBehaviour {

	private dfLabel _label;
	public DetailLabelEvents () { }
	public void Awake()
	{
		_label = GetComponent<dfLabel>();
	}

	public void setText(String text)
	{
		_label.Text = text;
	}
}
