/*
 * Caches the dfSlicedSprite on this object in Awake, so that setHidden, called later, can show or
 * hide it.
 */
using UnityEngine;
using System;

public class CongratulationEvents : MonoBehaviour {

	private dfSlicedSprite _slicedSprite;
	public CongratulationEvents () { }
	public void Awake()
	{
		_slicedSprite = GetComponent<dfSlicedSprite>();
	}
	public void setHidden(Boolean isHidden)
	{
		_slicedSprite.IsVisible = !isHidden;
	}
}
