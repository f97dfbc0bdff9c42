/*
 * Keeps the sprite's visibility equal to showSprite, applied again every frame, so other code only
 * sets the flag.
 */
using UnityEngine;
using SmartLocalization;

public class ShowSpriteEvent : MonoBehaviour
{
    private bool isShow;

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {

    }

    void Update() 
    {
        dfSlicedSprite _slideSprite = GetComponent<dfSlicedSprite>();
        _slideSprite.IsVisible = isShow;
    }

    public bool showSprite
    {
        set { isShow = value; }
        get { return isShow; }
    }
}
