/*
 * In Start, sets the sprite from the parent cell's Fruit image, turns it black and caps the fade
 * at 0.7 for a locked fruit, then plays the fade. The parent FruitCell must already hold its
 * Fruit.
 */
using UnityEngine;

public class FruitImage : MonoBehaviour {
	
	private dfSlicedSprite _slicedSprite;
	private dfTweenFloat fadeIn;
	private Fruit fruit;
	
	public void Start() {
		_slicedSprite = GetComponent<dfSlicedSprite>();
		_slicedSprite.SpriteName = string.Empty;
		
		fadeIn = _slicedSprite.GetComponentInChildren<dfTweenFloat>();
		fruit = gameObject.transform.parent.GetComponent<FruitCell> ().fruit;
		_slicedSprite.SpriteName = fruit.image;
		

			if(!fruit.hasUnlock) {
				//tran den
				_slicedSprite.Color = Color.black;
				fadeIn.EndValue = 0.7f;
			}
		
		
		StartFade();
	}
	
	public void StartFade() {
		fadeIn.Play();
	}	
}
