/*
 * On start, shows this sliced sprite only when the parent FruitDetailDialog's fruit is unlocked,
 * and hides it otherwise.
 */
using UnityEngine;

public class DiamondBackground : MonoBehaviour {

    private dfSlicedSprite _slicedSprite;

    Fruit fruit;

    public void Start() {
        _slicedSprite = GetComponent<dfSlicedSprite>();
        fruit = transform.parent.GetComponent<FruitDetailDialog>().fruit;
        if (fruit.hasUnlock) {
            _slicedSprite.IsVisible = true;
        } else {
            _slicedSprite.IsVisible = false;
        }
    }
   
}
