/*
 * Awards a free booster picked by weighted draw. Start draws a name from the lucky draw table,
 * shows its sprite and looks up its item id; giveItem then places that id into one of the first
 * maxItemSlot game slots and adds its starting count.
 */
using UnityEngine;
using System;

public class GiveFreeRandomItem : MonoBehaviour {
	// Initialize the random number
	private int randomItem;
	public string randomItemName;
    public dfSlicedSprite itemRandom;
    public static int maxItemSlot = 3;

	// Use this for initialization
	public void Start () {

        randomItemName = CommonConfig.LUCKY_DRAW_NAME[giftEvents.GenerateGiftId(CommonConfig.FREE_BONUS_LIST, CommonConfig.FREE_BONUS_RATE)];

        itemRandom.SpriteName = "item-" + randomItemName;

        // If no ITEM_LIST entry matches the name, randomItem stays 0.
        foreach (int item in CommonConfig.ITEM_LIST.Keys)
        {
            if (this.randomItemName.Equals(CommonConfig.ITEM_LIST[item]))
            {
                randomItem = item;
            }
        }



	}


	public void giveItem(){



		int itemCheckIndex = -1;

		for (int i = 0; i < maxItemSlot; i++) {
			if(GamePlay.itemList[i] == randomItem)
			{
				itemCheckIndex = i;
				break;
			}    
		}

		// With no slot already holding the item, the first empty slot (id 0) or slot whose item
		// count is 0 is reused; if none qualifies, nothing is given.
		if (itemCheckIndex < 0) {
			for (int i = 0; i < maxItemSlot; i++)
			{
				if(GamePlay.itemList[i] == 0 || GamePlay.itemCount[CommonConfig.ITEM_LIST[GamePlay.itemList[i]]] == 0)
				{
					itemCheckIndex = i;
					break;
				}    
			}    
		}

		if (itemCheckIndex >= 0) {
			GamePlay.itemList[itemCheckIndex] = randomItem;

			string itemName = CommonConfig.ITEM_LIST[randomItem];

			if(GamePlay.itemCount.ContainsKey(itemName))
			{
				GamePlay.itemCount[itemName] += CommonConfig.ITEM_INIT_COUNT[itemName];
			}
			else
			{
				GamePlay.itemCount[itemName] = CommonConfig.ITEM_INIT_COUNT[itemName];
			}

			ItemIcon[] itemIconList = GameObject.FindObjectsOfType(typeof(ItemIcon)) as ItemIcon[];
			
			foreach (ItemIcon itemIcon in itemIconList)
			{
				itemIcon.SetItemIcon();
			}
		}
	}
}
