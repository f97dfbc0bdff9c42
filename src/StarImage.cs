/*
 * Shows the star sprite only when the parent FruitCell's Fruit is unlocked, checked once in Start.
 */
using UnityEngine;

public class StarImage : MonoBehaviour {
	
	private dfSlicedSprite _slicedSprite;
	private Fruit fruit;
	
	public void Start() {
		_slicedSprite = GetComponent<dfSlicedSprite>();
		
		fruit = gameObject.transform.parent.GetComponent<FruitCell> ().fruit;
		
		if (fruit.hasUnlock) {
			_slicedSprite.IsVisible = true;
		} else {
			_slicedSprite.IsVisible = false;
		}
	}	
}
