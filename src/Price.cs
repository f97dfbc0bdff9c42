/*
 * Switches a price label between a number with the gem icon shown and the word "Use" with the icon
 * hidden.
 */
using UnityEngine;

public class Price : MonoBehaviour {

    private dfLabel label;
    private dfSlicedSprite gem;
    private dfSlicedSprite receiveItemAmount;
	
	public void Awake () {
        label = GetComponent<dfLabel>();
        gem = GetComponentInChildren<dfSlicedSprite>();
        // The lookup searches the whole scene by name, not just children; when nothing is found,
        // only the gem icon is toggled.
        GameObject receiveItemAmountObject = GameObject.Find("Receive Item Amount");
        if (receiveItemAmountObject != null)
        {
            receiveItemAmount = receiveItemAmountObject.GetComponent<dfSlicedSprite>();
        }
	}

    public void setPrice(int price)
    {
        label.Text = price.ToString();
        setVisible(true);
    }

    public void setUse()
    {
        label.Text = "Use";
        setVisible(false);
    }
    
    private void setVisible(bool visible)
    {
        if (receiveItemAmount != null)
        {
            receiveItemAmount.IsVisible = visible;
        }
        // The gem sprite is toggled in every case.
        gem.IsVisible = visible;
    }

}
