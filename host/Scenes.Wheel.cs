// The wheel part: the map's spin button and video offer, the spin wheel, the ticket popup, the
// daily bonus, and the lucky draw with its gift button in the item popups.
using UnityEngine;

public static partial class Scenes
{
	static partial void Wheel()
	{
		Scene("Map", () => {
			var spin = Obj("SpinButton", null, typeof(dfButton), typeof(SpinButtonOnMapSagaEvents));
			spin.GetComponent<dfButton>().Text = "Spin";
			spin.GetComponent<SpinButtonOnMapSagaEvents>().badgeLabel = Child(spin, "badgeLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			var rainbow = GameObject.Find("rainbowPanel").GetComponent<RainbowBehideCanvasPanelEvents>();
			rainbow.behideCanvas = Child(rainbow.gameObject, "behideCanvas", typeof(dfLabel));
			rainbow.behideCanvas.GetComponent<dfLabel>().Text = "Watch a video";
			rainbow.behideCanvas.SetActive(false);
		});

		// The wheel: the ticket spin, the bonus button (x2/x3 for money, gems or a video; stop while
		// spinning), close, and the prize with OK and the gem pack offer.
		Prefab("SpinWheel_Prefab", root => {
			var wheel = Child(root, "SpinWheelContainer", typeof(dfPanel), typeof(SpinWheelContainer)).GetComponent<SpinWheelContainer>();
			var go = wheel.gameObject;
			wheel.wheelSprite = Child(go, "wheelSprite", typeof(dfSlicedSprite), typeof(WheelSpriteEvents)).GetComponent<dfSlicedSprite>();
			wheel.spinButtonNormal = Button(go, "PlaySpinNormalButtonEvents", "Spin", typeof(PlaySpinNormalButtonEvents)).GetComponent<dfButton>();
			// Not named after SpinButton: the map's badge is found by that name.
			wheel.spinButtonBonus = Button(go, "spinButtonBonus", "", typeof(PaymentEngine), typeof(SpinButton)).GetComponent<dfButton>();
			var bonus = wheel.spinButtonBonus.gameObject;
			wheel.spinButtonNormal.GetComponent<PlaySpinNormalButtonEvents>().tutorialHand = bonus.GetComponent<SpinButton>().tutorialHand = Hand(bonus, "stopHand");
			wheel.spinButtonBonus.GetComponent<SpinButton>().stopWheel = wheel.stopLabel = Child(bonus, "stopLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			wheel.bonusButtonLabel = Child(bonus, "bonusButtonLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			wheel.priceLabel = Child(bonus, "priceLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			wheel.useGemPanel = Child(bonus, "useGemPanel", typeof(dfPanel)).GetComponent<dfPanel>();
			wheel.useGemPanel.IsVisible = false;
			wheel.useGemBonusLabel = Child(wheel.useGemPanel.gameObject, "useGemBonusLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			wheel.useGemLabel = Child(wheel.useGemPanel.gameObject, "useGemLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			wheel.useVideoPanel = Child(bonus, "useVideoPanel", typeof(dfPanel)).GetComponent<dfPanel>();
			wheel.useVideoPanel.IsVisible = false;
			Child(wheel.useVideoPanel.gameObject, "videoLabel", typeof(dfLabel)).GetComponent<dfLabel>().Text = "Video";
			wheel.closeButton = wheel.disableCloseButton = Button(go, "closeSpinButton", "Close", typeof(closeSpinButton)).GetComponent<dfButton>();
			wheel.fruitBonus = Child(go, "fruitBonus", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
			wheel.bonusLabel = Child(wheel.fruitBonus.gameObject, "bonusLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			wheel.congratulationPanel = Congratulation(go);
			wheel.itemDisplaySprite = Child(wheel.congratulationPanel.gameObject, "itemDisplaySprite", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
			Button(wheel.congratulationPanel.gameObject, "okSpinWheelButtonEvents", "OK", typeof(okSpinWheelButtonEvents));
			Child(go, "PerchaseGemPanelEvents", typeof(dfPanel), typeof(PaymentEngine), typeof(PerchaseGemPanelEvents)).GetComponent<dfPanel>().IsVisible = false;
		});

		// The ticket won on entering the map: its count and the spin, which also closes this popup.
		Prefab("Popup_Ticket_Prefab", root => {
			var dialog = Child(root, "TicketDialog", typeof(dfPanel), typeof(TicketDialog), typeof(dfTweenVector3)).GetComponent<TicketDialog>();
			dialog.GetComponent<dfTweenVector3>().AutoRun = true;
			Button(dialog.gameObject, "LetSpinButton", "Spin", typeof(LetSpinButton), typeof(closeSpinButton));
			dialog.disableButton = Button(dialog.gameObject, "closeSpinButton", "Close", typeof(closeSpinButton)).GetComponent<dfButton>();
		});

		// Seven days of items (8 and 9 shown after the day's item is picked), the time left and close.
		Prefab("DailyBonus_Prefab", root => {
			var daily = Child(root, "DailyBonusContainer", typeof(dfPanel), typeof(dfTweenVector3), typeof(dfTweenVector3), typeof(DailyBonusContainer));
			for (int n = 1; n <= 9; n++)
			{
				var item = Child(daily, "DailyBonusItem" + n, typeof(dfButton), typeof(DailyBonusItem)).GetComponent<DailyBonusItem>();
				item.itemNumber = n;
				if (n == 7) (item.itemSprite = Child(item.gameObject, "itemSprite", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>()).SpriteName = "item-gem";
				if (n > 7) item.GetComponent<dfButton>().IsVisible = false;
			}
			Button(daily, "CloseButtonDailyBonus", "Close", typeof(CloseButtonDailyBonus));
		});

		// The lucky draw's gift button with its progress, in both item popups.
		foreach (var popup in new[] { "Popup_Item_Prefab", "Popup_PopularItem_Prefab" })
			Prefab(popup, root => {
				var dialog = root.transform.Find("ItemDialog").gameObject;
				Child(dialog, "ProgressBarLuckyDrawEvents", typeof(dfProgressBar), typeof(ProgressBarLuckyDrawEvents));
				Child(dialog, "CountLabelEvents", typeof(dfLabel), typeof(CountLabelEvents));
				var gift = Button(dialog, "btnLuckyDraw", "Gift", typeof(btnLuckyDraw)).GetComponent<btnLuckyDraw>();
				gift.badgeObject = Child(gift.gameObject, "badgeObject", typeof(dfSlicedSprite));
				Child(gift.badgeObject, "badge", typeof(dfLabel));
				gift.giftboxObject = Child(gift.gameObject, "giftboxObject", typeof(dfSlicedSprite), typeof(dfTweenRotation));
				var mode = dialog.GetComponentInChildren<GameTutorialMode>();
				if (mode != null) mode.giftButton = gift.gameObject;
			});
		// Three boxes to pick from; the pick shows its prize, the others show what they held.
		Prefab("LuckyDraw_Prefab", root => {
			var container = Child(root, "Container_Lucky", typeof(dfPanel), typeof(ContainerEvents));
			// Set by the gift button that opens the draw.
			var opener = Child(container, "luckyDrawButton", typeof(btnLuckyDraw));
			opener.SetActive(false);
			container.GetComponent<ContainerEvents>().luckyDrawButton = opener.GetComponent<btnLuckyDraw>();
			Child(container, "DetailLabelEvents", typeof(dfLabel), typeof(DetailLabelEvents));
			var boxes = Child(container, "ChooseGiftPanelEvents", typeof(dfPanel), typeof(dfTweenFloat), typeof(ChooseGiftPanelEvents));
			var dummies = Child(container, "DummyItemPanelEvents", typeof(dfPanel), typeof(dfTweenFloat), typeof(DummyItemPanelEvents));
			dummies.GetComponent<dfPanel>().IsVisible = false;
			for (int n = 1; n <= 3; n++)
			{
				Button(boxes, "giftEvents" + n, "Box " + n, typeof(dfTweenFloat), typeof(giftEvents)).GetComponent<giftEvents>().giftID = n;
				var dummy = Child(dummies, "DummyItemEvents" + n, typeof(dfSlicedSprite), typeof(DummyItemEvents));
				dummy.GetComponent<DummyItemEvents>().itemID = n;
				dummy.GetComponent<dfSlicedSprite>().IsVisible = false;
			}
			Child(container, "CongratulationEvents", typeof(dfSlicedSprite), typeof(CongratulationEvents)).GetComponent<dfSlicedSprite>().SpriteName = "congratulation";
			Child(container, "BonusGiftEvents", typeof(dfSlicedSprite), typeof(BonusGiftEvents)).GetComponent<dfSlicedSprite>().SpriteName = "bonus_gift";
			var prize = Congratulation(container);
			Child(prize.gameObject, "itemEvents", typeof(dfSlicedSprite), typeof(itemEvents));
			Button(prize.gameObject, "okButtonEvents", "OK", typeof(okButtonEvents));
		});
	}

	/// <summary>A tutorial hand, shown by the code when its step comes.</summary>
	static dfSlicedSprite Hand(GameObject parent, string name)
	{
		var hand = Child(parent, name, typeof(dfSlicedSprite));
		hand.GetComponent<dfSlicedSprite>().SpriteName = "hand";
		hand.SetActive(false);
		return hand.GetComponent<dfSlicedSprite>();
	}

	/// <summary>The prize panel (hidden): its name, its glow and the ribbon the code finds by name.</summary>
	static dfPanel Congratulation(GameObject parent)
	{
		var panel = Child(parent, "CongratulationPanelEvents", typeof(dfPanel), typeof(dfTweenFloat), typeof(CongratulationPanelEvents));
		Child(panel, "nameItemLabelEvents", typeof(dfLabel), typeof(nameItemLabelEvents));
		Child(panel, "mushrooms_effect");
		panel.GetComponent<dfPanel>().IsVisible = false;
		return panel.GetComponent<dfPanel>();
	}
}
