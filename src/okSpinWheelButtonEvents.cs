/*
 * Confirms the prize: the click calls addItem on the parent SpinWheelContainer, which grants the
 * reward and readies the next round.
 */
using UnityEngine;

public class okSpinWheelButtonEvents : MonoBehaviour
{
    private dfButton _button;

	public void Start ()
	{
	    _button = GetComponent<dfButton>();
	}

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        SpinWheelContainer wheelContainer = _button.GetComponentInParent<SpinWheelContainer>();
        wheelContainer.addItem();
        
    }
}
