/*
 * Sets the sprite shown on this item slot by sprite name.
 */
using UnityEngine;
using SmartLocalization;

public class itemEvents : MonoBehaviour {

    private dfSlicedSprite _slicedSprite;

    public void Start() {
        _slicedSprite = gameObject.GetComponent<dfSlicedSprite>();
    }

    public void setSpriteImage(string nameImage) {
        _slicedSprite.SpriteName = nameImage;
    }
}
