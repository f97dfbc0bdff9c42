/*
 * Toggles the sliced sprite on this object; setVisible works only after Start has cached that
 * sprite.
 */
using UnityEngine;

public class ReverseIcon : MonoBehaviour {

    private dfSlicedSprite _slicedSprite;

	public void Start () {
        _slicedSprite = GetComponent<dfSlicedSprite>();
	}

    public void setVisible(bool visible) {
        _slicedSprite.IsVisible = visible;
    }
}
