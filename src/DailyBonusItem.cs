/*
 * One day slot in the daily bonus dialog, holding its button, label and sprites for the container
 * to set. On click it plays the check scale-up tween, then reports itself through setItemSelect
 * only if the container has marked it clickable.
 */
using UnityEngine;

public class DailyBonusItem : MonoBehaviour
{
    private dfButton _button;
    public dfLabel itemName;
    /// <summary>
    /// 1-based day number. The container indexes reward lists with itemNumber - 1 and treats 7, 8
    /// and 9 specially.
    /// </summary>
    public int itemNumber;
    public dfSlicedSprite itemSprite;
    public dfSlicedSprite checkSprite;
    public dfLabel numberLabel;

    private bool canClick;

    public void Awake()
    {
        _button = GetComponent<dfButton>();
        // The tween lives on checkSprite, so that field must be assigned in the inspector before
        // Awake runs.
        scaleUpTween = checkSprite.GetComponent<dfTweenVector2>();
    }

    public dfButton getButton()
    {
        return _button;
    }

    private dfTweenVector2 scaleUpTween;

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // The scale-up plays on every click, even when the item cannot be selected.
        showAnimationScaleUp();
        if (!canClick)
            return;
        DailyBonusContainer dailyBonusContainer = _button.GetComponentInParent<DailyBonusContainer>();
        dailyBonusContainer.setItemSelect (this);

    }
    public void showAnimationScaleUp()
    {
        scaleUpTween.Play();
    }

    public void setItemName(string name)
    {
        itemName.Text = name;
    }

    public void setCheckIcon(bool isCheck)
    {
        if (isCheck)
            checkSprite.Show();
        else
            checkSprite.Hide();
    }

    public void setItemImage(string image)
    {
        itemSprite.SpriteName = image;
    }

    public void setCanClick(bool canClick)
    {
        this.canClick = canClick;
    }

    public void setVisible(bool visible)
    {
        if (visible)
            _button.Show();
        else
            _button.Hide();
    }
}
