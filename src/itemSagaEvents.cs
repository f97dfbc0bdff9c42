/*
 * Shows the item chosen by the sibling GiveFreeRandomItem: Awake caches both components and Start
 * sets the sprite from its item name.
 */
using UnityEngine;

public class itemSagaEvents : MonoBehaviour {

	private dfSlicedSprite _slicedSprite;
	private GiveFreeRandomItem giveFreeRandomItem;

	// Use this for initialization
	public void Awake () {
		_slicedSprite = GetComponent<dfSlicedSprite>();
		giveFreeRandomItem = GetComponent<GiveFreeRandomItem>();
	}

	public void Start()
	{
		_slicedSprite.SpriteName = "item-" + giveFreeRandomItem.randomItemName;
	}

}
