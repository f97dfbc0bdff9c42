/*
 * Shows an item's icon and sets its background from the UseItemButton two levels up: full opacity
 * when usable, in use or flagged by ITEM_ISUSING, half when unavailable but still stocked, and
 * hidden otherwise.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour
{

    private dfSlicedSprite _bgSlicedSprite;
    private dfSlicedSprite _slicedSprite;

    private UseItemButton useItemButton;

    public void Start()
    {
        _slicedSprite = GetComponent<dfSlicedSprite>();
        _bgSlicedSprite = transform.parent.GetComponent<dfSlicedSprite>();
        useItemButton = transform.parent.transform.parent.GetComponent<UseItemButton>();

        SetItemIcon();

    }

    public void Update()
    {
        // && binds tighter than ||, so the ITEM_ISUSING delegate is invoked only when its key
        // exists.
        if (useItemButton.isAvailable || useItemButton.isUsing || CommonConfig.ITEM_ISUSING.ContainsKey(useItemButton.itemName) && CommonConfig.ITEM_ISUSING[useItemButton.itemName].Invoke())
        {
            // Writes happen only when opacity is more than 0.1 off the target or the sprite is
            // hidden, so a steady state sets nothing each frame.
            if (isSignificantlyDiff(_bgSlicedSprite.Opacity, 1f) || !_bgSlicedSprite.IsVisible)
            {
                _bgSlicedSprite.Opacity = 1;
                _bgSlicedSprite.IsVisible = true;
            }
        }
        else if (!useItemButton.isAvailable && useItemButton.count > 0)
        {
            if (isSignificantlyDiff(_bgSlicedSprite.Opacity, 0.5f) || !_bgSlicedSprite.IsVisible)
            {
                _bgSlicedSprite.Opacity = 0.5f;
                _bgSlicedSprite.IsVisible = true;
            }
        }
        else
        {
            if (_bgSlicedSprite.IsVisible)
            {
                _bgSlicedSprite.IsVisible = false;
            }
        }
    }

    public void SetItemIcon()
    {
        useItemButton.SetItemName();
        _slicedSprite.SpriteName = "item-" + useItemButton.itemName;
    }

    private bool isSignificantlyDiff(float a, float b)
    {
        return Mathf.Abs(a - b) > 0.1f;
    }

}
