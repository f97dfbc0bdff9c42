/*
 * Shows a number in a child label over a sliced sprite. Awake caches both controls, so setVisible
 * and setAmount only work after Awake has run.
 */
using UnityEngine;


public class Amount : MonoBehaviour
{
    private dfSlicedSprite _slicedSprite;
    private dfLabel _label;
    private int amount;

    public Amount() { }

    public void Awake()
    {
        _slicedSprite = GetComponent<dfSlicedSprite>();
        _label = GetComponentInChildren<dfLabel>();
    }

    public void setVisible(bool visible)
    {
        _slicedSprite.IsVisible = visible;
        _label.IsVisible = visible;
    }

    public void setAmount(int amount)
    {
        _label.Text = amount.ToString();
    }

}
