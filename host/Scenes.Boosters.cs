// The boosters' part: the item buttons of each mode's HUD (one per slot of GamePlay.itemList, each
// with its icon and count badge), and the continue offer's price, owned count and free random booster
// on the end screen's btnBuyItem.
using UnityEngine;

public static partial class Scenes
{
	static partial void Boosters()
	{
		// Unity gives the board's serialized list of picked tiles as an empty list.
		Scene("Gameplay", () => GameObject.Find("GamePlay").GetComponent<GamePlay>().selectedTileList = new System.Collections.Generic.List<Tile>());
		// The item bar is part of each mode's HUD (GamePlay.BackgroundObject, where the stage tutorial
		// looks for it). Slots 1-3 hold class A boosters, 4 the class B one, 5 the class C one; tap UseItem1..5.
		foreach (var hud in new[] { "Endless_Prefab", "Survival_Prefab", "Saga_Prefab" })
			Prefab(hud, root => {
				var bar = Child(root, "ItemBar", typeof(dfPanel));
				for (int n = 1; n <= 5; n++)
				{
					var button = Child(bar, "UseItem" + n, typeof(dfButton), typeof(SlotNumber));
					button.GetComponent<SlotNumber>().slotNumber = n;
					button.AddComponent<UseItemButton>();
					Child(Child(button, "bg", typeof(dfSlicedSprite)), "icon", typeof(dfSlicedSprite), typeof(ItemIcon));
					Child(Child(button, "badge", typeof(dfSlicedSprite)), "count", typeof(dfLabel));
				}
			});

		// A chosen booster in a slot of the picker (Item.init): a frame with the icon that ItemSlot marks.
		Prefab("item", root => {
			root.AddComponent<dfSlicedSprite>();
			Child(root, "ItemSlot", typeof(dfSlicedSprite), typeof(ItemSlot));
		});

		// The offer's button: its gem price (or "Use"), the owned count, and the free booster it gives.
		Prefab("Popup_GameOver_Prefab", root => {
			var buy = root.GetComponentInChildren<btnBuyItem>(true);
			buy.pricePanel = Child(buy.gameObject, "pricePanel", typeof(dfPanel)).GetComponent<dfPanel>();
			Child(Child(buy.pricePanel.gameObject, "Price", typeof(dfLabel), typeof(Price)), "gem", typeof(dfSlicedSprite));
			buy.playVideoPanel = Child(buy.gameObject, "playVideoPanel", typeof(dfPanel)).GetComponent<dfPanel>();
			buy.playVideoPanel.IsVisible = false;
			buy.norevesePanel = Child(buy.gameObject, "norevesePanel", typeof(dfPanel)).GetComponent<dfPanel>();
			buy.norevesePanel.IsVisible = false;
			Child(Child(buy.gameObject, "Amount", typeof(dfSlicedSprite), typeof(Amount)), "label", typeof(dfLabel));
			buy.gameObject.AddComponent<GiveFreeRandomItem>().itemRandom = Child(buy.gameObject, "FreeItem", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
		});
	}
}
