// Saga mode's part of the scene list: the Map scene with its map pieces, the saga pieces of the
// Gameplay scene and the saga popups.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void Saga()
	{
		Scene("Map", () => {
			var canvas = Obj("Map", null);
			canvas.AddComponent<RectTransform>();
			var container = Child(canvas, "ContainerMapSaga", typeof(ContainerMapSagaEvents)).GetComponent<ContainerMapSagaEvents>();
			container.stagePassed = new Sprite { name = "stage_passed" };
			container.stageActive = new Sprite { name = "stage_active" };
			container.stageInactive = new Sprite { name = "stage_inactive" };
			container.zoneGateActive = new Sprite { name = "gate_open" };
			container.rainbowPanel = Child(container.gameObject, "rainbowPanel", typeof(dfPanel), typeof(RainbowBehideCanvasPanelEvents)).GetComponent<dfPanel>();
			container.rainbowPanel.IsVisible = false;
			var scroll = Child(container.gameObject, "ScrollMapSaga", typeof(ScrollMapSagaPanelEvents));
			Child(scroll, "MapSagaPanel", typeof(RectTransform), typeof(MapSagaPanelEvents));
			Obj("BgmMapSaga", null, typeof(BgmMapSaga));
		});

		// The maps of MAP_PREFAB_LIST (bundle Map): six stages an island, the gate of the next island.
		for (int zone = 1; zone <= 2; zone++)
		{
			int z = zone;
			Prefab("Map_Zone" + z + "_Prefab", root => {
				root.AddComponent<MapSagaEvents>().mapIndex = z;
				for (int s = (z - 1) * 6 + 1; s <= z * 6; s++)
					Child(root, "Stage" + s, typeof(GameStage)).GetComponent<GameStage>().stageNumber = s;
				if (z > 1) Child(root, "Gate" + z, typeof(GameZone)).GetComponent<GameZone>().zoneNumber = z;
			});
		}
		Prefab("UIInnerStage", root => {
			var button = Child(root, "StageButton", typeof(Image), typeof(Button), typeof(StageButton)).GetComponent<StageButton>();
			var star = new Sprite { name = "star" };
			button.starImages = new Image[3];
			for (int i = 0; i < 3; i++)
				(button.starImages[i] = Child(button.gameObject, "star" + (i + 1), typeof(Image)).GetComponent<Image>()).sprite = star;
			button.myAvatar = Avatar(button.gameObject, "myAvatar");
			button.friendAvatars = new MapAvatar[3];
			for (int i = 0; i < 3; i++) button.friendAvatars[i] = Avatar(button.gameObject, "friend" + (i + 1));
		});
		// The saga's booster picker: five slots filled from the stage's popular items, and the start button.
		Prefab("Popup_PopularItem_Prefab", root => {
			root.tag = "PopupItem";
			root.AddComponent<PopupItem>();
			root.AddComponent<DestroyTutorial>();
			var dialog = Child(root, "ItemDialog", typeof(dfPanel), typeof(ItemDialog));
			var mode = Child(dialog, "GameTutorialMode", typeof(GameTutorialMode)).GetComponent<GameTutorialMode>();
			dialog.GetComponent<ItemDialog>().container = mode.gameObject;
			mode.enabled = false;
			mode.pointer = Arrow(mode.gameObject, "pointer");
			for (int n = 1; n <= 5; n++)
				Child(dialog, "SelectItem" + n, typeof(dfSlicedSprite), typeof(SelectItem)).GetComponent<SelectItem>().slotNumber = n;
			var hearts = Child(dialog, "HeartPanel", typeof(dfPanel), typeof(HeartPanel));
			var row = Child(hearts, "subHeartPanel", typeof(dfPanel));
			hearts.GetComponent<HeartPanel>().subHeartPanel = row.GetComponent<dfPanel>();
			for (int n = 1; n <= 5; n++) Child(row, "heart" + n, typeof(dfSlicedSprite));
			var start = Button(dialog, "btnStoreStart", "Start", typeof(btnStoreStart));
			start.GetComponent<btnStoreStart>().heartPanelObject = hearts.GetComponent<dfPanel>();
			mode.startButton = start;
			ClickTween(Button(dialog, "btnItemCloseEvents", "Close", typeof(btnItemCloseEvents))).GetComponent<btnItemCloseEvents>().go = root;
			Button(dialog, "btnStoreHome", "Home", typeof(btnStoreHome));
		});
		// The picker's tutorial: the hand goes to the stage's item, then to Start.
		Prefab("Item_Tutorial_Prefab", root => {
			root.tag = "Tutorial";
			root.AddComponent<dfPanel>();
			root.AddComponent<GameItemTutorialEvent>().dialog = root;
		});
		Prefab("Hand_Pointer_Prefab", root => {
			var hand = Child(root, "hand", typeof(dfSlicedSprite));
			hand.GetComponent<dfSlicedSprite>().SpriteName = "hand";
			root.AddComponent<HandPointer>().pointer = hand;
		});
		// Turns a fruit into an obstacle now and then, as the stage's obstacle rules say.
		Scene("Gameplay", () => Obj("ObstacleManager", null, typeof(ObstacleManager)));

		// The saga HUD: the island's background, the goal bar (one row per goal, from CommonBase/Criteria)
		// and the move and time rows.
		Prefab("Saga_Prefab", root => {
			Child(root, "BGSagaEvents", typeof(dfTextureSprite), typeof(BGSagaEvents));
			Child(Child(root, "Bar", typeof(dfPanel)), "GoalPanelEvents", typeof(dfScrollPanel), typeof(GoalPanelEvents));
			CriteriaRow(Child(root, "CheckMoveCount"), typeof(CheckMoveCount));
			CriteriaRow(Child(root, "CheckTimeCount"), typeof(CheckTimeCount));
		});
		foreach (var rule in new[] { typeof(CheckScoreInMove), typeof(CheckScoreInTime), typeof(CheckHighestTileInMove), typeof(CheckHighestTileInTime),
			typeof(CheckSimultaneousTiles), typeof(CheckSimultaneousMergeCount), typeof(CheckContinuousMerge), typeof(CheckStarTileInPosition),
			typeof(CheckStarTileValue), typeof(CheckTileValueInPosition), typeof(CheckMergeCountInPosition), typeof(CheckMergeInVicinity) })
			Prefab(rule.Name + "_Prefab", root => CriteriaRow(root, rule));

		// The stage's end: the win panel with its stars, or the lose panel with the extra-move offer.
		Prefab("Popup_GameOver_Saga_Prefab", root => {
			var end = root.AddComponent<GameOverSagaEvents>();
			end.PopupWin = Child(root, "PopupWin", typeof(dfSlicedSprite), typeof(WinSagaEvent)).GetComponent<dfSlicedSprite>();
			Button(end.PopupWin.gameObject, "nextButtonEvents", "Next", typeof(nextButtonEvents));
			ClickTween(Button(end.PopupWin.gameObject, "RestartButtonEvents", "Replay", typeof(RestartButtonEvents))).GetComponent<RestartButtonEvents>().parentGameObject = root;
			ClickTween(Button(end.PopupWin.gameObject, "btnMap", "Map", typeof(btnMap)));
			end.PopupLose = Child(root, "PopupLose", typeof(dfSlicedSprite), typeof(OutOfMove)).GetComponent<dfSlicedSprite>();
			Button(end.PopupLose.gameObject, "btnBuyItem", "Continue", typeof(btnBuyItem)).GetComponent<btnBuyItem>().buyItemName = "extra_move";
			ClickTween(Button(end.PopupLose.gameObject, "RestartButtonEvents", "Retry", typeof(RestartButtonEvents))).GetComponent<RestartButtonEvents>().parentGameObject = root;
			ClickTween(Button(end.PopupLose.gameObject, "btnMap", "Map", typeof(btnMap)));
		});
		Prefab("FXstargame", root => { root.AddComponent<dfSlicedSprite>().SpriteName = "star"; root.AddComponent<Animator>(); });
		Prefab("Popup_Pause_Prefab", root => ClickTween(Button((root.transform.Find("PausePanel") ?? root.transform).gameObject, "btnMap", "Map", typeof(btnMap))));

		// A stage's tutorial: the hint, an arrow per swipe, the pointer at an item, and the skip button.
		Prefab("Game_Tutorial_Prefab", root => {
			root.tag = "Tutorial";
			root.AddComponent<dfPanel>();
			var tutorial = root.AddComponent<GameTutorialEvent>();
			tutorial.dialog = root;
			tutorial.footer = Child(root, "footer", typeof(dfPanel));
			tutorial.hint = Child(root, "hint", typeof(dfPanel));
			tutorial.lbHint = Child(tutorial.hint, "lbHint", typeof(dfLabel)).GetComponent<dfLabel>();
			tutorial.upArrow = Arrow(root, "upArrow");
			tutorial.rightArrow = Arrow(root, "rightArrow");
			tutorial.downArrow = Arrow(root, "downArrow");
			tutorial.leftArrow = Arrow(root, "leftArrow");
			tutorial.pointer = Arrow(root, "pointer");
			Button(root, "btnSkipEvents", "Skip", typeof(btnSkipEvents)).GetComponent<btnSkipEvents>().dialog = root;
			Child(root, "title", typeof(dfSlider), typeof(titleEvents));
		});

		// The map's "coming soon" cloud.
		Prefab("Cloud", root => {
			var cloud = Child(root, "CloudBackgroundHandle", typeof(Image), typeof(CloudBackgroundHandle), typeof(Cloud));
			cloud.GetComponent<CloudBackgroundHandle>().image = cloud.GetComponent<Image>();
		});
		Prefab("UIInnerZone", root => {
			Child(root, "BoxGate", typeof(Image), typeof(Button), typeof(BoxGate)).GetComponent<Image>().sprite = new Sprite { name = "gate_locked" };
		});
		// The island's unlock: its conditions, the gem price and button, the friends' boxes, and close.
		Prefab("Popup_UnlockIsland_Prefab", root => {
			var panel = Child(root, "UnlockIslandPanel", typeof(dfPanel));
			var unlock = Button(panel, "PopupUnlockIsland", "Unlock", typeof(PopupUnlockIsland)).GetComponent<PopupUnlockIsland>();
			unlock.conditionLabel = Child(panel, "conditionLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			unlock.priceLabel = Child(panel, "priceLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			for (int n = 1; n <= 3; n++) Child(panel, "BoxSelectUnlock" + n, typeof(dfSlicedSprite), typeof(BoxSelectUnlock));
			Button(panel, "CloseUnLockIslandButton", "Close", typeof(CloseUnLockIslandButton));
		});
		// Friends stuck on a stage, and the button that sends them what they need.
		Prefab("Popup_HelpFriend_Prefab", root => {
			var panel = Child(root, "HelpFriendPanel", typeof(dfPanel));
			var help = Button(panel, "PopupHelpFriend", "Help", typeof(PopupHelpFriend)).GetComponent<PopupHelpFriend>();
			help.friendLabel = Child(panel, "friendLabel", typeof(dfLabel)).GetComponent<dfLabel>();
		});
	}

	/// <summary>A goal row: its script and the label its progress shows in.</summary>
	static void CriteriaRow(GameObject row, Type rule)
	{
		row.AddComponent<dfPanel>();
		row.AddComponent(rule);
		Child(row, "lbCriteria", typeof(dfLabel));
	}

	/// <summary>A player's picture on a stage; the default one shows only without a picture.</summary>
	static MapAvatar Avatar(GameObject parent, string name)
	{
		var avatar = Child(parent, name, typeof(dfWebSprite), typeof(MapAvatar)).GetComponent<MapAvatar>();
		avatar.defualAvatar = Child(avatar.gameObject, "defualAvatar", typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
		Hidden(avatar.defualAvatar.gameObject);
		return avatar;
	}

	/// <summary>A tutorial hand: hidden until its step, then played.</summary>
	static GameObject Arrow(GameObject parent, string name)
	{
		var arrow = Child(parent, name, typeof(dfSlicedSprite), typeof(dfTweenVector3));
		arrow.GetComponent<dfSlicedSprite>().SpriteName = name;
		arrow.SetActive(false);
		return arrow;
	}
}
