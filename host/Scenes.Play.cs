// The play part: the main screen's mode buttons, the item popup that starts an endless or survival
// game, the Gameplay scene (the board's object, the HUD, the pause menu), the tile prefabs, the end
// screen, the top bar with the level and the level-up popup.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Registers, through Scene and Prefab, the builders for the main screen's modes, the item
	/// popup, the Gameplay scene and the play prefabs; the object names and component wiring set
	/// here are what GameHost finds, taps and reads.
	/// </summary>
	static partial void Play()
	{
		Scene("MainScreen", () => {
			// Another MainScreen builder also makes a ModeGroup; reusing an active one puts the
			// mode buttons there instead of in a second panel.
			var modes = GameObject.Find("ModeGroup") ?? Obj("ModeGroup", null, typeof(dfPanel), typeof(ModeGroupEvents));
			ModeButton(modes, "btnEndless", "Endless", GamePlay.Mode.ENDLESS);
			ModeButton(modes, "btnSurvival", "Survival", GamePlay.Mode.SURVIVAL);
			ModeButton(modes, "btnSaga", "Saga", GamePlay.Mode.SAGA);
		});

		// Eight booster slots (ITEM_LIST 1-8, classes A, B and C) and the start button.
		Prefab("Popup_Item_Prefab", root => {
			root.tag = "PopupItem";
			var popup = root.AddComponent<PopupItem>();
			var dialog = Child(root, "ItemDialog", typeof(dfPanel), typeof(ItemDialog));
			// Indexed by item id, with index 0 unused so that ids line up: 1, 2, 3, 5 and 6 are
			// class A, 4 is class B, and 7 and 8 are class C.
			string[] classes = { "", "A", "A", "A", "B", "A", "A", "C", "C" };
			for (int id = 1; id <= 8; id++)
			{
				var item = Child(dialog, "SelectItem" + id, typeof(dfSlicedSprite), typeof(SelectItem)).GetComponent<SelectItem>();
				item.item_id = id;
				// CommonConfig.ITEM_LIST is indexed the same way, by id from 1.
				item.item_name = CommonConfig.ITEM_LIST[id];
				item.item_class = classes[id];
				item.slotNumber = id;
			}
			// Slots are added to popup.Slot in order, so list index n-1 holds slot n.
			for (int n = 1; n <= 5; n++)
			{
				var slot = Child(dialog, "Slot" + n, typeof(dfPanel), typeof(SlotNumber));
				slot.GetComponent<SlotNumber>().slotNumber = n;
				popup.Slot.Add(slot);
			}
			var hearts = Child(dialog, "HeartPanel", typeof(dfPanel), typeof(HeartPanel)).GetComponent<HeartPanel>();
			hearts.subHeartPanel = Child(hearts.gameObject, "subHeartPanel", typeof(dfPanel)).GetComponent<dfPanel>();
			// heart1 to heart5 fill heartArray[0] to [4].
			hearts.heartArray = new dfSlicedSprite[5];
			for (int i = 0; i < 5; i++)
				hearts.heartArray[i] = Child(hearts.subHeartPanel.gameObject, "heart" + (i + 1), typeof(dfSlicedSprite)).GetComponent<dfSlicedSprite>();
			Button(dialog, "btnStoreStart", "Start", typeof(btnStoreStart)).GetComponent<btnStoreStart>().heartPanelObject = hearts.GetComponent<dfPanel>();
			// The close handler is given the popup's root as its go.
			ClickTween(Button(dialog, "btnItemCloseEvents", "Close", typeof(btnItemCloseEvents))).GetComponent<btnItemCloseEvents>().go = root;
			Button(dialog, "btnStoreHome", "Home", typeof(btnStoreHome));
		});

		Scene("Gameplay", () => {
			Camera();
			// Named GamePlay, the name GameHost.GamePlayObject looks up; the board, actuator,
			// score manager and input manager all sit on this one object.
			var board = Obj("GamePlay", "GamePlay", typeof(GamePlay), typeof(Actuator), typeof(ScoreManager), typeof(InputManager));
			var gamePlay = board.GetComponent<GamePlay>();
			// Wired by hand: GameHost.Board reads scoreManager, and CellPosition calls through
			// actuator.
			gamePlay.actuator = board.GetComponent<Actuator>();
			gamePlay.scoreManager = board.GetComponent<ScoreManager>();
			Obj("btnPause", null, typeof(dfSlicedSprite), typeof(btnPause));
		});
		Prefab("Tile", root => {
			root.tag = "Tile";
			root.AddComponent<BoxCollider2D>();
			root.AddComponent<Tile>();
			Child(root, "Star", typeof(SpriteRenderer), typeof(Star));
		});
		Prefab("Cage", root => { root.AddComponent<Cage>(); root.AddComponent<Animator>(); });
		Prefab("TileOverlay", root => {
			root.tag = "TileOverlay";
			root.AddComponent<TileOverlay>();
		});
		// The HUD of each mode: the score, and in survival the time bar with its seconds.
		Prefab("Endless_Prefab", root => Child(root, "ScoreLabel", typeof(dfLabel), typeof(ScoreLabel)));
		Prefab("Survival_Prefab", root => {
			Child(root, "ScoreLabel", typeof(dfLabel), typeof(ScoreLabel));
			var time = Child(root, "TimePanel", typeof(dfPanel));
			// TimeLabel is a rich text label, which GameHost's Describe prints in quotes.
			Child(time, "ProgressBarTrack", typeof(dfProgressBar), typeof(dfTweenColor32), typeof(ProgressBarTrack));
			Child(time, "TimeLabel", typeof(dfRichTextLabel));
		});

		Prefab("Popup_Pause_Prefab", root => {
			var panel = Child(root, "PausePanel", typeof(dfPanel));
			// Only Resume goes through ClickTween; Restart and Home are plain buttons.
			ClickTween(Button(panel, "btnResume", "Resume", typeof(btnResume)));
			Button(panel, "btnRestart", "Restart", typeof(btnRestart));
			Button(panel, "HomeButtonPause", "Home", typeof(HomeButtonPause));
		});

		// The end screen: the continue offer OutOfMove shows (its panels hidden until then) over
		// the result GameOver fills.
		Prefab("Popup_GameOver_Prefab", root => {
			root.AddComponent<OutOfMove>();
			var offer = Child(root, "OutOfMovePanel", typeof(dfPanel));
			// ScorePanel gives back the panel it filled, so the panel can be hidden in the same
			// expression; Hidden expects a dfControl on each object passed.
			Hidden(ScorePanel(Child(offer, "HighScorePanel", typeof(dfPanel), typeof(HighScorePanel))));
			Hidden(ScorePanel(Child(offer, "DifferentScorePanel", typeof(dfPanel), typeof(DifferentScorePanel))));
			Hidden(Child(offer, "EqualScorePanel", typeof(dfPanel), typeof(EqualScorePanel)));
			Hidden(ScorePanel(Child(offer, "FriendHighScorePanel", typeof(dfPanel), typeof(FriendHighScorePanel))));
			Hidden(Child(offer, "ReverseIcon", typeof(dfSlicedSprite), typeof(ReverseIcon)));
			Hidden(Child(offer, "ExtraTimeIcon", typeof(dfSlicedSprite), typeof(ExtraTimeIcon)));
			// The Boosters part's builder for this same prefab looks up this btnBuyItem, inactive
			// or not, and hangs the price, amount and free-booster children on it, so that builder
			// relies on this object existing.
			Hidden(Child(offer, "btnBuyItem", typeof(dfSlicedSprite), typeof(btnBuyItem)));
			var result = Child(root, "GameOver", typeof(dfPanel), typeof(GameOver));
			result.tag = "PopupReview";
			var current = Child(result, "CurrentScorePanel", typeof(dfPanel), typeof(CurrentScorePanel));
			// This label also carries a TextMesh, but GameHost.Controls reads text meshes only on
			// objects without a dfControl, so it lists the dfLabel's text instead.
			Child(current, "ScoreLabel", typeof(dfLabel), typeof(TextMesh), typeof(ScoreLabel));
			Child(current, "BonusLabel", typeof(dfLabel), typeof(BonusLabel));
			ScorePanel(Child(result, "HighScorePanel", typeof(dfPanel), typeof(HighScorePanel)));
			var rankUp = Child(result, "RankUpPanel", typeof(dfPanel), typeof(RankUpPanel));
			// The ranks are text meshes; Controls lists each one while its text is non-empty, its
			// renderers are on, and its parent's dfControl, if there is one, is visible.
			Child(Child(rankUp, "PreviousRank", typeof(PreviousRank)), "Rank", typeof(TextMesh), typeof(Rank));
			Child(Child(rankUp, "NewBestRank", typeof(NewBestRank)), "Rank", typeof(TextMesh), typeof(Rank));
			Child(Child(result, "LevelBonusPanel", typeof(dfPanel), typeof(LevelBonusPanel)), "BonusLabel", typeof(dfLabel));
			// The restart handler gets the popup's root as parentGameObject.
			ClickTween(Button(root, "RestartButtonEvents", "Play again", typeof(RestartButtonEvents))).GetComponent<RestartButtonEvents>().parentGameObject = root;
			Button(root, "HomeButton", "Home", typeof(HomeButton));
		});

		// The top bar over the popups: the player's level and its progress.
		Prefab("Popup_Bar_Prefab", root => {
			root.tag = "PopupBar";
			var bar = Child(root, "LvBarEvents", typeof(dfPanel), typeof(LvBarEvents)).GetComponent<LvBarEvents>();
			bar.levelLabel = Child(bar.gameObject, "levelLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			bar.percentLabel = Child(bar.gameObject, "percentLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			bar.percentprogressBar = Child(bar.gameObject, "percentprogressBar", typeof(dfProgressBar)).GetComponent<dfProgressBar>();
			// A maximum of 100 lets the bar take the percentage directly.
			bar.percentprogressBar.MaxValue = 100;
		});
		Prefab("Popup_LevelUp_Prefab", root => {
			var container = Child(root, "ContainerLevelUpEvents", typeof(dfPanel), typeof(ContainerLevelUpEvents)).GetComponent<ContainerLevelUpEvents>();
			container.levelLabel = Child(container.gameObject, "levelLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			container.levelBonusLabel = Child(container.gameObject, "levelBonusLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			container.gemBonusLabel = Child(container.gameObject, "gemBonusLabel", typeof(dfLabel)).GetComponent<dfLabel>();
			var heart = Child(container.gameObject, "levelupHeart", typeof(dfLabel), typeof(levelupHeart));
			heart.GetComponent<levelupHeart>().heartLabel = heart.GetComponent<dfLabel>();
			Button(container.gameObject, "btnLetPlayEvents", "OK", typeof(btnLetPlayEvents));
		});
	}

	static void ModeButton(GameObject panel, string name, string text, GamePlay.Mode mode)
	{
		// The handler stores the mode as its int value.
		Button(panel, name, text, typeof(ModeButtonEvents)).GetComponent<ModeButtonEvents>().mode = (int) mode;
	}

	/// <summary>A button with its text and handler.</summary>
	static GameObject Button(GameObject parent, string name, string text, params System.Type[] scripts)
	{
		// The dfButton comes first, then each script in the order given; with none, only the
		// button is added.
		var go = Child(parent, name, typeof(dfButton));
		go.GetComponent<dfButton>().Text = text;
		foreach (var t in scripts) go.AddComponent(t);
		return go;
	}

	/// <summary>IsVisible unticked in the inspector.</summary>
	static void Hidden(GameObject go)
	{
		// Only IsVisible is cleared and the object stays active, so GameHost.Controls leaves it
		// out while GameHost.Find can still return it when no visible object matches.
		go.GetComponent<dfControl>().IsVisible = false;
	}

	/// <summary>A score panel's ScoreLabel; gives back the panel.</summary>
	static GameObject ScorePanel(GameObject panel)
	{
		Child(panel, "ScoreLabel", typeof(dfLabel), typeof(ScoreLabel));
		return panel;
	}
}
