/*
 * Shows or hides an icon sprite. The sprite is cached in Start, so setVisible needs Start to have
 * run first.
 */
using UnityEngine;


public class ExtraTimeIcon : MonoBehaviour
{

	private dfSlicedSprite _slicedSprite;

	public ExtraTimeIcon () {}
	
    public void Start () {
		_slicedSprite = GetComponent<dfSlicedSprite>();
	}

	public void setVisible(bool visible) {
		_slicedSprite.IsVisible = visible;
	}
}
