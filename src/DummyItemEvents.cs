/*
 * One reveal slot picture: caches its dfSlicedSprite in Start, then swaps its sprite name or
 * visibility; the panel matches itemID against slot indexes.
 */
using UnityEngine;
using System;

public class DummyItemEvents : MonoBehaviour {

	public int itemID;
	private dfSlicedSprite _slicedSprite;
	
	public DummyItemEvents () { }
	public void Start()
	{
		_slicedSprite = GetComponent<dfSlicedSprite>();
	}

	public void setImageWithName(String imageName)
	{
		_slicedSprite.SpriteName = imageName;
	}

	public void setHidden(Boolean isHidden)
	{
		_slicedSprite.IsVisible = !isHidden;
	}
}
