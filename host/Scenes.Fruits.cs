// The fruit collection's part of the scene list: the fruit list button on the main screen and on the
// map (with the map's claim-gem tutorial hand), the fruit list, its cells, the fruit detail with its
// gem claim, and the animal-unlocked popup.
using UnityEngine;

public static partial class Scenes
{
	static partial void Fruits()
	{
		Scene("MainScreen", () => Obj("FruitListHit", null, typeof(dfButton), typeof(FruitListHit)).GetComponent<dfButton>().Text = "Fruits");
		// The claim-gem tutorial shows its hand on the map's fruit list button after the next stage button (type 2).
		Scene("Map", () => {
			var hit = Obj("FruitListHit", null, typeof(dfButton), typeof(FruitListHit), typeof(TutorialFruitListInSagaMap)).GetComponent<TutorialFruitListInSagaMap>();
			hit.GetComponent<dfButton>().Text = "Fruits";
			hit.tutorialFruitListType = 2;
			hit.tutorialHand = Child(hit.gameObject, "tutorialHand", typeof(dfSprite));
			hit.tutorialHand.SetActive(false);
		});

		// The dialog destroys its grandparent (the root); its second tween slides it out.
		Prefab("FruitListDialog_Prefab", root => {
			root.tag = "PopupFruitList";
			var dialog = Child(Child(root, "Panel", typeof(dfPanel)), "FruitListDialog", typeof(dfPanel), typeof(dfTweenVector3), typeof(dfTweenVector3), typeof(FruitListDialog));
			dialog.GetComponent<FruitListDialog>()._close = Child(dialog, "CloseButtonFruitList", typeof(dfButton), typeof(CloseButtonFruitList));
			var scroll = Child(dialog, "ScrollFruitList", typeof(dfScrollPanel), typeof(ScrollFruitList));
			scroll.GetComponent<dfScrollPanel>().Size = new Vector2(600, 800);
			scroll.GetComponent<dfScrollPanel>().FlowPadding = new RectOffset { right = 20, bottom = 20 };
			scroll.GetComponent<ScrollFruitList>().maxCellInRoll = 4;
			// The claim-gem tutorial's pointer, shown on its cell by FruitCell.
			var pointer = Child(dialog, "LockEffect", typeof(dfSlicedSprite), typeof(dfTweenVector3));
			pointer.tag = "LockEffect";
			pointer.GetComponent<dfSlicedSprite>().IsVisible = false;
		});
		Prefab("FruitCell_Prefab", root => {
			root.tag = "FruitItem";
			root.AddComponent<dfPanel>().Size = new Vector2(150, 180);
			root.AddComponent<FruitCell>();
			Child(root, "FruitImage", typeof(dfSlicedSprite), typeof(dfTweenFloat), typeof(FruitImage));
			Child(root, "StarImage", typeof(dfSlicedSprite), typeof(StarImage));
			Child(root, "NameLabel", typeof(dfLabel), typeof(NameLabel));
		});

		// The detail destroys its grandparent (the root) after its tweens 3 to 5 play.
		Prefab("Popup_FruitDetail_Prefab", root => {
			var dialog = Child(Child(root, "Panel", typeof(dfPanel)), "FruitDetailDialog", typeof(dfPanel), typeof(FruitDetailDialog),
				typeof(dfTweenFloat), typeof(dfTweenFloat), typeof(dfTweenFloat), typeof(dfTweenFloat), typeof(dfTweenFloat), typeof(dfTweenFloat));
			Child(dialog, "FruitImageDialog", typeof(dfSlicedSprite), typeof(FruitImageDialog));
			Child(dialog, "StarImageDialog", typeof(dfSlicedSprite), typeof(StarImageDialog));
			Child(dialog, "NameLabelDialog", typeof(dfLabel), typeof(NameLabelDialog));
			Child(dialog, "NumberLabel", typeof(dfLabel), typeof(NumberLabel));
			Child(Child(dialog, "DescriptionBackground", typeof(dfSlicedSprite)), "DescriptionLabel", typeof(dfLabel), typeof(DescriptionLabel));
			Child(Child(dialog, "DiamondBackground", typeof(dfSlicedSprite), typeof(DiamondBackground)), "DiamondLabel", typeof(dfLabel), typeof(DiamondLabel));
			var detail = dialog.GetComponent<FruitDetailDialog>();
			detail.badgeBG = Child(dialog, "FreeButton", typeof(dfButton), typeof(FreeButton)).GetComponent<FreeButton>().badgeBG = Child(dialog, "badgeBG", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
			detail._close = Child(dialog, "CloseButtonDialog", typeof(dfButton), typeof(CloseButtonDialog));
			// The tutorial's pointer, shown until the fruit's gems are claimed.
			detail._pointer = Child(dialog, "_pointer", typeof(dfSlicedSprite), typeof(dfTweenVector3));
			detail._pointer.GetComponent<dfSlicedSprite>().IsVisible = false;
		});
		// Popup_GemReward_Prefab (ContainerRewardEvents) is in Scenes.Settings.cs.
		Prefab("Popup_UnlockAnimal_Prefab", root => Child(root, "ChangeImageEvent", typeof(dfPanel), typeof(ChangeImageEvent)));
	}
}
