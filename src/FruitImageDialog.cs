/*
 * Shows the popup Fruit's image, read from the parent FruitDetailDialog, in black with a fade end
 * of 0.7 when the fruit is locked. Unlike FruitImage, it never starts the fade itself.
 */
using UnityEngine;

public class FruitImageDialog : MonoBehaviour {
	
	private dfSlicedSprite _slicedSprite;
	private Fruit fruit;
	private dfTweenFloat fadeIn;
	public void Start() {
		_slicedSprite = GetComponent<dfSlicedSprite>();
		_slicedSprite.SpriteName = string.Empty;
		
		fruit = gameObject.transform.parent.GetComponent<FruitDetailDialog> ().fruit;
		
		fadeIn = _slicedSprite.GetComponentInChildren<dfTweenFloat>();
		
		_slicedSprite.SpriteName = fruit.image;
		if(!fruit.hasUnlock) {
			//tran den
			_slicedSprite.Color = Color.black;
			fadeIn.EndValue = 0.7f;
		}
		
		
	}
}
