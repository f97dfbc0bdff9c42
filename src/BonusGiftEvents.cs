/*
 * Caches this object's dfSlicedSprite in Awake, and setHidden then sets its visibility to the
 * opposite of the flag.
 */
using UnityEngine;
using System;

public class BonusGiftEvents : MonoBehaviour {

	private dfSlicedSprite _slicedSprite;
	public BonusGiftEvents () { }

	public void Awake()
	{
		_slicedSprite = GetComponent<dfSlicedSprite>();
	}

	public void setHidden(Boolean isHidden)
	{
		_slicedSprite.IsVisible = !isHidden;
	}
}
