/*
 * Fills the reveal slots with prize pictures. The tapped slot gets the won image, and the others
 * get images drawn without repeats from the rest of the lucky draw images, so no other slot shows
 * the won prize.
 */
using UnityEngine;
using System.Collections.Generic;

public class DummyItemPanelEvents : MonoBehaviour {

	private dfPanel _panel;
	private DummyItemEvents[] dummyItemList;
	private int newNumber;
	private int chooseGiftIndex;
	private int chooseGiftId;
	private dfTweenFloat dummyPanelFadeOut;

	List<int> rndNumbers = new List<int>();
	public DummyItemPanelEvents () { }
	public void Awake()
	{
		_panel = GetComponent<dfPanel>();
		dummyItemList = _panel.GetComponentsInChildren<DummyItemEvents>();
		dummyPanelFadeOut = GetComponent<dfTweenFloat>();
	}

	public void showDummyItem(bool isShow)
	{
		_panel.IsVisible = isShow;
	}

	public void playAnimationFadeOut()
	{
		dummyPanelFadeOut.Play();
	}

	/// <summary>
	/// Recursively draws indexes in [0, image count) until it holds every index except the won one;
	/// with 5 images and won id 2, it ends with 0, 1, 3 and 4 in random order.
	/// </summary>
	void randomItemList()
	{  
		newNumber = Random.Range(0, CommonConfig.LUCKY_DRAW_IMAGE.Length);
		if (!rndNumbers.Contains(newNumber)&& newNumber != chooseGiftId){
			rndNumbers.Add(newNumber);
		}
		if (rndNumbers.Count != CommonConfig.LUCKY_DRAW_IMAGE.Length - 1) { randomItemList(); }

	}  

	public void setImageChooseAndRandomOther(int index, string imageName, int giftId)
	{
		chooseGiftIndex = index;
		chooseGiftId = giftId;
		rndNumbers.Clear();
		randomItemList();
		foreach(DummyItemEvents d in dummyItemList)
		{
            if (d.itemID == index)
            {
                d.setImageWithName(imageName);
                d.setHidden(false);
            }
		}
			

	}

	public void showAllOtherDummyItems()
	{
		foreach(DummyItemEvents d in dummyItemList)
		{
			if (d.itemID != chooseGiftIndex)
			{
				// The slot with itemID n uses the (n-1)th drawn index, so itemID 3 reads
				// rndNumbers[2].
				d.setImageWithName (CommonConfig.LUCKY_DRAW_IMAGE [rndNumbers [d.itemID-1]]);
				d.setHidden(false);
			}
		}
	}
}
