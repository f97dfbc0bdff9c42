/*
 * Shows the badge sprite only while MessageEngine.new_cnt is above zero, checked again every
 * frame.
 */
using UnityEngine;
using SmartLocalization;

public class MessageBadgeEvents : MonoBehaviour
{
    private dfSlicedSprite _slicedSprite;

    public void Start()
    {
        _slicedSprite = this.GetComponent<dfSlicedSprite>();
    }

    void Update()
    {
        if (MessageEngine.new_cnt <= 0)
        {
            _slicedSprite.IsVisible = false;
        }
        else
        {
            _slicedSprite.IsVisible = true;
        }
    }
}
