using UnityEngine;

public class ChooseGiftPanelEvents : MonoBehaviour {

	private dfPanel _panel;
	private giftEvents[] giftList;
	private dfTweenFloat giftPanelFadeOut;

	public ChooseGiftPanelEvents () { }

	public void Awake()
	{
		_panel = GetComponent<dfPanel>();
		giftList = _panel.GetComponentsInChildren<giftEvents>();
		giftPanelFadeOut = GetComponent<dfTweenFloat>();
	}

	public void setShow(bool isShow)
	{
		_panel.IsVisible = isShow;
	}

	/// <summary>
	/// Fades out every box, whatever value isShow has.
	/// </summary>
	public void setShowGift(bool isShow)
	{
		foreach(giftEvents g in giftList)
		{
			g.playAnimationFadeOut();
		}
	}

	/// <summary>
	/// Hides the box whose giftID matches the tapped slot; no other box opens in this draw.
	/// </summary>
	public void setHiddenGiftAtIndex(int index)
	{
		foreach(giftEvents g in giftList)
		{
			g.GetComponent<dfButton>().IsInteractive = false;
			if(g.giftID == index)
			{
				g.setShow(false);
			}
		}
	}

	public void playAnimationFadeOut()
	{
		giftPanelFadeOut.Play();
	}
}
