/*
 * Click handler that asks the enclosing DailyBonusContainer to play its exit tween and destroy the
 * daily bonus dialog.
 */
using UnityEngine;

public class CloseButtonDailyBonus : MonoBehaviour
{

    public CloseButtonDailyBonus() { }

    // Use this for initialization
    public void Start()
    {
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        this.GetComponentInParent<DailyBonusContainer>().RemoveDialog();
    }
}
