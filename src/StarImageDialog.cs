/*
 * Shows the star only when the popup's Fruit, read from the parent FruitDetailDialog, is unlocked.
 */
using UnityEngine;

public class StarImageDialog : MonoBehaviour {
	
	private dfSlicedSprite _slicedSprite;
	private Fruit fruit;
	
	public void Start() {
		_slicedSprite = GetComponent<dfSlicedSprite>();
		
		fruit = gameObject.transform.parent.GetComponent<FruitDetailDialog> ().fruit;
		
		if (fruit.hasUnlock) {
			_slicedSprite.IsVisible = true;
		} else {
			_slicedSprite.IsVisible = false;
		}
	}	
}
