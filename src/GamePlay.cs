/*
 * Runs one round of a sliding-tile merge puzzle on a square board. Update drives a small state
 * machine through placing start tiles, normal play, picking an item, picking tiles and using the
 * item, while move slides and merges tiles, spawns new ones and then evaluates goal and fail
 * criteria. Awake registers this instance's item, pre-criteria, goal and fail handlers by name in
 * shared CommonConfig dictionaries, and setup runs the pre-criteria handlers to place overlays and
 * treasure tiles. Each successful move pushes a clone of the grid onto gridStack, which undo and
 * revive pop, with multi-step rewinds continued from onTileStable once animations settle. Much of
 * the round lives in static fields, so setup runs before play and again on restart, and
 * prepareToEndGame guards against ending twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GamePlay : MonoBehaviour {
	
	/// <summary>
	/// The values double as the integers kept in the static state field; Update advances
	/// SELECT_ITEM to SELECT_TILE, then to USE_ITEM once enough tiles are picked.
	/// </summary>
	public enum State {
		PREPARE,  NORMAL, SELECT_ITEM, SELECT_TILE, USE_ITEM, ENDING_GAME, END_GAME
		   ,TUTORIAL = 100
	}
	
	public enum Mode {
		ENDLESS = 1, SURVIVAL = 2, SAGA = 3
	}
	
	public enum OutOfMoveAction {
		NORMAL = 0, TIE_BEST_SCORE = 1, NEAR_BEST_SCORE = 2, TIE_FRIEND_SCORE = 3, NEAR_FRIEND_SCORE = 4
	}
	
	public enum LoseReason {
		NO_MOVE = 0, OUT_OF_MOVE = 1, OUT_OF_TIME = 2
	}

	/// <summary>
	/// Compared against Tile.Type and TileProperty.type; EMPTY marks the placeholder cells the fly
	/// item creates as landing targets.
	/// </summary>
	private enum TileType {
		NORMAL = 1, OBSTACLE = 3, BLOCK = 3, STABILIZED = 5, EMPTY = 100
	}

	public delegate void Callback();
	
	/// <summary>
	/// Static, so subscribers outlive a scene; Awake nulls all four so handlers from an earlier
	/// round do not fire.
	/// </summary>
	public static event Callback Moved, GamePrepared, GameStarted, ItemUsed;
	
	public delegate void ItemUsedCallback(string itemName);
	
	public delegate bool BooleanCallback();
	
	public delegate void TileCallback(Tile tile);
	
	public delegate bool TileBooleanCallback(Tile tile);
	
	/// <summary>
	/// Criteria handlers receive a level criterion's raw string parameters and parse them
	/// themselves, e.g. "3" and "2" for CheckSimultaneousMergeCount.
	/// </summary>
	public delegate bool CriteriaCallback(string[] parameter);
	
	public delegate void PreCriteriaCallback(string[] parameter);
	
	public static event Callback SelectedTileItemHandle;
	
	public static event Callback SelectedTileDidMistakeHandle;
	
	public static float gridSpace = 1.2f;
	
	private int startTiles;
	
	/// <summary>
	/// Holds a State value as an int, readable by other components to know the phase of play.
	/// </summary>
	public static int state;
	
	/// <summary>
	/// Moves left during which merges score double; decremented after each successful move and
	/// floored at zero.
	/// </summary>
	public static int doubleScoreTurn;
	
	public ScoreManager scoreManager;
	
	public Actuator actuator;
	
	public static ItemUsedCallback itemUsedCallback;
	
	/// <summary>
	/// Level goals read by setup and move; null or empty means no win condition, so the round ends
	/// only when no move is left or a fail criterion fires.
	/// </summary>
	public static List<CriteriaFunction> goalCriteriaList;
	
	/// <summary>
	/// Goals already met; move skips them later, so a goal satisfied once stays satisfied even if
	/// the board changes.
	/// </summary>
	public static List<CriteriaFunction> completedGoalCriteriaList;
	
	public static List<CriteriaFunction> failCriteriaList;
	
	/// <summary>
	/// Scripted spawns keyed by generation; when the current generation has an entry, its tiles
	/// replace the random spawn.
	/// </summary>
	public static Dictionary<int, List<TileProperty>> spawnTileList;
	
	public static List<Obstacle> obstacleList;
	
	public static List<Tile> blockTileList;
	
	/// <summary>
	/// Seconds left in timed play; it runs down only in survival or a timed saga, and merge bonuses
	/// cannot push it past initialCountdown.
	/// </summary>
	public static float countdown = 0.0f;
	
	/// <summary>
	/// Seconds of active play, not advanced while the game is over or paused; the time criteria
	/// compare against it.
	/// </summary>
	public static float countup;
	
	public static int size = 4;

	public static bool isFirstTimeToCheck = true;
	
	/// <summary>
	/// Survival bonus seconds per point of merged value: merging into 128 adds 128 × 0.02 = 2.56
	/// seconds.
	/// </summary>
	public static float scoreCountdownFactor = 0.02f;
	
	/// <summary>
	/// Multiplies that bonus when the merge makes a new highest tile, turning 2.56 into 7.68
	/// seconds.
	/// </summary>
	public static float highestTileBonusFactor = 3f;
	
	public static float initialCountdown = 60f;
	
	public static float extraTime = 20f;
	
	/// <summary>
	/// In saga the extra_time item grants this share of initialCountdown, e.g. 0.2 × 60 = 12
	/// seconds; other modes grant extraTime.
	/// </summary>
	public static float extraTimePercentage = 0.2f;
	
	/// <summary>
	/// Share of initialMoveCountdown granted per extra_move item, truncated: 0.2 × 30 = 6 moves.
	/// </summary>
	public static float extraMovePercentage = 0.2f;
	
	/// <summary>
	/// Number of extra_time uses; the time criteria widen their limit by this count times
	/// ExtraTime.
	/// </summary>
	private int extraTimeCount;
	
	private int extraMoveCount;
	
	/// <summary>
	/// Treasure tiles whose age has reached zero; reset by PreCheckMergeInVicinity.
	/// </summary>
	public static int mergeCountInVicinity;
	
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt score = 0;
	
	public int generation;
	
	public static int moveCount;
	
	public static int moveCountdown;
	
	/// <summary>
	/// Moves that merged at least the required number of pairs at once, counted by
	/// CheckSimultaneousMergeCount.
	/// </summary>
	public static int simultaneousMergeCount;
	
	public static int simultaneousTileCount;
	
	public static int continuousMergeCount;
	
	public static int starTileValue;
	
	/// <summary>
	/// Depth of the revive rewind, and the cap on history, which keeps this many grids plus one.
	/// </summary>
	public static int defaultReverseCount = 10;
	
	public static int defaultLockTurn = 1;
	
	public static int defaultDoubleScoreTurn = 3;
	
	public static int defaultDoubleBornTurn = int.MaxValue;
	
	/// <summary>
	/// Highest tile last recorded by a highest-tile criterion; move compares against it to flash a
	/// cell when a merge sets a new record.
	/// </summary>
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt highestTile = 0;
	
	public static CodeStage.AntiCheat.ObscuredTypes.ObscuredInt highestScore = 0;
	
	private Dictionary<Position, TileOverlay> tileOverlayDictionary;
	
	/// <summary>
	/// Cells merged on the current move mapped to the merged value; rebuilt at the start of every
	/// move.
	/// </summary>
	private Dictionary<Position, int> lastMergeList;
	
	/// <summary>
	/// Merge count per cell over the whole round; positionMergeCountParameter holds the required
	/// count for each targeted cell.
	/// </summary>
	public static Dictionary<Position, int> positionMergeCount;
	
	public static Dictionary<Position, int> positionMergeCountParameter;
	
	public static List<Position> targetPositionList;
	
	public static Dictionary<Position, int> targetPositionParameter;
	
	/// <summary>
	/// Target cells already satisfied by a star tile or the required value; later checks skip them.
	/// </summary>
	public static List<Position> completedPositionList;
	
	/// <summary>
	/// Game-over flag read through isGameTerminated; extra move, extra time and a finished rewind
	/// clear it to resume play.
	/// </summary>
	private bool b_over = false;
	
	public bool isSendScore = false;
	
	/// <summary>
	/// Follow-up prompt chosen by setOutOfMoveAction from OutOfMoveAction; null until the score
	/// callback sets it.
	/// </summary>
	public int? outOfMoveAction = null;
	
	public int? loseReason = null;
	
	public string itemToUse;
	
	public static int initialMoveCountdown;
	
    public static int initialSize;
	
	public static int mode;
	
	private int reverseTurn;
	
	private bool isDoubleExp;

	private bool isDoubleBorn;
	
	/// <summary>
	/// Value the clock climbs toward after extra_time; Update raises countdown toward it only while
	/// the game is over or paused and clears it on arrival.
	/// </summary>
	private float? targetCountdown = null;
	
	private string music = null;
	
	private Grid grid;
	
	/// <summary>
	/// Grid history whose top matches the live grid; capped at defaultReverseCount + 1 entries by
	/// saveGridState.
	/// </summary>
	private FILOStack<Grid> gridStack;
	
	public List<Tile> selectedTileList;
	
	private bool weekly;
	
	private bool isCheckHighestTile;
	
	private bool isCheckContinuousMerge;
	
	/// <summary>
	/// Cell of the last star tile made by a merge, where CheckStarTileValue plays its effect.
	/// </summary>
	private Position positionStarTile;
	
	private int oldSimultaneousTileCount;
	
	/// <summary>
	/// One set of merged values per consecutive merging move; a move without a merge empties it.
	/// </summary>
	private List<HashSet<int>> continuousMergeList;
	
	/// <summary>
	/// Make each low-time or low-move warning show once per round; restart clears both.
	/// </summary>
	private bool isOutMoveFirst;
	
	private bool isOutMoveLast;
	
	private bool cheaterDetected;
	
	private bool isTileSelected;
	
	private string[] tutorialTilePosition = null;

    private Position positionContinuousMerge;
	
	public static int[] itemList;
	
	/// <summary>
	/// Remaining uses per item name, built in Start and decremented by useItem.
	/// </summary>
	public static Dictionary<string, int> itemCount;
	
	public List<string> usedItemList;
	
	private GameObject bgmObject;
	
	private GameSound bgmSound;
	
	public GameObject BackgroundObject;
	
	public ScoreLabel lbScore;
	
	public int getExtraMoveCount() {
		return this.extraMoveCount;
	}
	
	public int getExtraTimeCount() {
		return this.extraTimeCount;
	}
	
	/// <summary>
	/// Resets the static events and wires this instance into the shared config before Start runs
	/// setup. The board is sized from test config outside saga, from initialSize in saga when
	/// positive, and to 4 otherwise.
	/// </summary>
	void Awake() {
		Pause.isPause = false;
		Moved = null;
		GamePrepared = null;
		GameStarted = null;
		ItemUsed = null;
		usedItemList = new List<string>();
		isTileSelected = false;

        if (Config.TEST_MODE && mode != (int) Mode.SAGA)
        {
			initialCountdown = Config.INITIAL_COUNTDOWN;
			size = Config.TILE_SIZE;
		}
        else if (mode == (int) Mode.SAGA && initialSize > 0) {
			size = initialSize;
		}
        else {
			size = 4;
		}
		
		// Runs after size is chosen, so the created grid matches this round's board.
		actuator.createGrid();
		
		Singleton<TrackController>.instance.SendEventGameStart();
		
		startTiles = 2;

		// Lets callers outside the tile-picking flow run the same post-use steps.
		itemUsedCallback = postUseItem;
		string backgroundPrefabName = string.Empty;
		switch (mode) {
            case (int) Mode.ENDLESS:
				backgroundPrefabName = "Endless_Prefab";
				music = "endless";
				break;
            case (int) Mode.SURVIVAL:
				backgroundPrefabName = "Survival_Prefab";
				music = "survival";
				break;
            case (int) Mode.SAGA:
				backgroundPrefabName = "Saga_Prefab";
				music = CommonConfig.SOUND_GAMEPLAY_DICTIONARY[(int) StageEngine.zone];
				break;
		}
		
		var backgroundMusicClip = BundleManager.LoadAudioClip(music, "BGM");
		bgmObject = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
        bgmSound = bgmObject.GetComponent<GameSound>();
        bgmSound.SoundClip = backgroundMusicClip;
        bgmSound.SoundDestroy = false;
        bgmSound.SoundLoop = true;
        bgmSound.Play = true;
		
		BackgroundObject = Instantiate(BundleManager.LoadPrefab(backgroundPrefabName, "CommonBase/Gameplay")) as GameObject;
		
		// Item names map to the handlers useItem calls: revive rewinds defaultReverseCount moves
		// while undo rewinds one, and swap and fly share swapTile because fly's second pick is an
		// empty placeholder.
		CommonConfig.ITEM_CALLBACK["revive"] = reverseRecent;
		CommonConfig.ITEM_CALLBACK["extra_time"] = addExtraTime;
		CommonConfig.ITEM_CALLBACK["extra_move"] = addExtraMove;
		CommonConfig.ITEM_CALLBACK["undo"] = reverseOnce;
		CommonConfig.ITEM_CALLBACK["smash"] = smashTile;
		CommonConfig.ITEM_CALLBACK["fix"] = lockTile;
		CommonConfig.ITEM_CALLBACK["swap"] = swapTile;
		CommonConfig.ITEM_CALLBACK["fly"] = swapTile;
		CommonConfig.ITEM_CALLBACK["x2"] = setDoubleScore;
		CommonConfig.ITEM_CALLBACK["expx2"] = setDoubleExp;
		CommonConfig.ITEM_CALLBACK["4-8"] = setDoubleBorn;
		
		CommonConfig.ITEM_PRE_CALLBACK["fly"] = createEmptyTiles;
		
		// These report whether an item can be used now: undo needs two saved grids and smash needs
		// more than one tile on the board.
		CommonConfig.ITEM_ENABLE["undo"] = isReversibleOnce;
		CommonConfig.ITEM_ENABLE["smash"] = isSmashable;

		CommonConfig.ITEM_ISUSING["x2"] = isDoubleScore;
		
        CommonConfig.ITEM_AUTO_USE["expx2"]= true;
        CommonConfig.ITEM_AUTO_USE["4-8"]= true;
		
		// Each list's length is the number of tiles to pick and entry i validates the i-th pick;
		// an empty list lets the item fire as soon as Update reaches SELECT_TILE, with zero picks.
		CommonConfig.ITEM_SELECT_TILE_CONDITION["revive"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["extra_time"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["undo"] = new List<TileBooleanCallback>();
		
		CommonConfig.ITEM_SELECT_TILE_CONDITION["smash"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["smash"].Add(isNormalTile);
		
		CommonConfig.ITEM_SELECT_TILE_CONDITION["fix"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["fix"].Add(isNormalTile);
		
		CommonConfig.ITEM_SELECT_TILE_CONDITION["swap"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["swap"].Add(isNormalTile);
		CommonConfig.ITEM_SELECT_TILE_CONDITION["swap"].Add(isNormalTile);
		
		CommonConfig.ITEM_SELECT_TILE_CONDITION["fly"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["fly"].Add(isNormalTile);
		CommonConfig.ITEM_SELECT_TILE_CONDITION["fly"].Add(isEmptyTile);
		
		CommonConfig.ITEM_SELECT_TILE_CONDITION["x2"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["expx2"] = new List<TileBooleanCallback>();
		CommonConfig.ITEM_SELECT_TILE_CONDITION["4-8"] = new List<TileBooleanCallback>();
		
		// Pre-criteria run once from setup to parse cell targets and place overlays or treasure
		// tiles; goal and fail criteria run after every successful move.
		CommonConfig.PRE_CRITERIA_CALLBACK["CheckStarTileInPosition"] = PreCheckStarTileInPosition;
        CommonConfig.PRE_CRITERIA_CALLBACK["CheckMergeCountInPosition"] = PreCheckMergeCountInPosition;
		CommonConfig.PRE_CRITERIA_CALLBACK["CheckTileValueInPosition"] = PreCheckTileValueInPosition;
        CommonConfig.PRE_CRITERIA_CALLBACK["CheckMergeInVicinity"] = PreCheckMergeInVicinity;
		
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckStarTileInPosition"] = CheckStarTileInPosition;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckSimultaneousMergeCount"] = CheckSimultaneousMergeCount;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckMergeCountInPosition"] = CheckMergeCountInPosition;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckSimultaneousTiles"] = CheckSimultaneousTiles;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckStarTileValue"] = CheckStarTileValue;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckHighestTileInMove"] = CheckHighestTileInMove;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckScoreInMove"] = CheckScoreInMove;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckHighestTileInTime"] = CheckHighestTileInTime;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckScoreInTime"] = CheckScoreInTime;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckContinuousMerge"] = CheckContinuousMerge;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckTileValueInPosition"] = CheckTileValueInPosition;
		CommonConfig.GOAL_CRITERIA_CALLBACK["CheckMergeInVicinity"] = CheckMergeInVicinity;
		
		CommonConfig.FAIL_CRITERIA_CALLBACK["CheckMoveCount"] = CheckMoveCount;
		CommonConfig.FAIL_CRITERIA_CALLBACK["CheckTimeCount"] = CheckTimeCount;

        // Only non-saga backgrounds supply the score label, matching actuate, which writes to it
        // only outside saga.
        if (mode != (int) Mode.SAGA) {
            lbScore = BackgroundObject.GetComponentInChildren<ScoreLabel>();
        }
	}
	
	/// <summary>
	/// Counts each configured item slot from its initial stock, then starts the round; once a cheat
	/// is detected, Update returns early for the rest of the scene.
	/// </summary>
	void Start() {
		CodeStage.AntiCheat.Detectors.ObscuredCheatingDetector.StartDetection(OnCheaterDetected);

		itemCount = new Dictionary<string, int>();

		if (itemList != null) {
			for (int i = 0; i < itemList.Length; i++) {
				string itemName = CommonConfig.ITEM_LIST[itemList[i]];
				
				// Slots whose index maps to a blank name hold no item and get no count.
				if (!string.IsNullOrEmpty(itemName)) {
					itemCount[itemName] = CommonConfig.ITEM_INIT_COUNT[itemName];
 				}
			}
		}
		
		setup();
	}
	
	private void OnCheaterDetected() {
		cheaterDetected = true;
	}
	
	/// <summary>
	/// Shows the tutorial only in saga, for a stage with tutorial data whose completion key is
	/// absent from PlayerPrefs.
	/// </summary>
	private void LoadTutorial() {
		if (mode == (int) Mode.SAGA && StageEngine.stage != null && CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int) StageEngine.stage) && !PlayerPrefs.HasKey("Tutorial_Stage_" + StageEngine.stage)) {
			Instantiate(BundleManager.LoadPrefab("Game_Tutorial_Prefab", "CommonBase/Tutorial"));
		}
	}
	
	// Update is called once per frame
	void Update () {
        // A detected cheat freezes the whole state machine, including the clock.
        if (cheaterDetected) {
            return;
        }
		// PREPARE lasts one frame: start tiles are placed between the prepared and started events,
		// the first grid becomes the bottom of the history, and actuate(false) raises generation
		// to 1 so the first move reads spawnTileList[1].
		if (state == (int) State.PREPARE) {
			if (GamePrepared != null) {
				GamePrepared();
			}
			addStartTiles();
			if (GameStarted != null) {
				GameStarted();
			}
			saveGridState();
			actuate(false);
			state = (int) State.NORMAL;
			LoadingManager.HideLoading();
			
			LoadTutorial();
		}
        else if (state == (int) State.NORMAL) {
			if (!isGameTerminated() && !Pause.isPause) {
				countup += Time.deltaTime;
			}
			
			// Only survival and timed saga rounds count down; running out sets OUT_OF_TIME and
			// actuate redraws the ended board.
			if ( mode == (int) Mode.SURVIVAL || (mode == (int) Mode.SAGA && initialCountdown > 0)) {
				if (!isGameTerminated() && !Pause.isPause) {
					countdown -= Time.deltaTime;
					CheckOutMove(initialCountdown, countdown);
					if (countdown <= 0) {
						loseReason = (int) LoseReason.OUT_OF_TIME;
						b_over = true;
						actuate();
					}
				}
                else if (targetCountdown != null && countdown < targetCountdown) {
					countdown += Time.deltaTime * 20f;
					if (countdown >= targetCountdown) {
						countdown = (float) targetCountdown;
						this.targetCountdown = null;
						b_over = false;
						actuator.setAllTilesAnimation(true, false);
					}
				}
			}
		}
        else if (state == (int) State.SELECT_ITEM) {
			// A fresh list for each item use; selectTile appends the picks to it.
			selectedTileList = new List<Tile>();
			state = (int) State.SELECT_TILE;
		}
        else if (state == (int) State.SELECT_TILE && IsSelectedTileConditionMet){
			state = (int) State.USE_ITEM;
			useItem();
		}
	}
	
	public void setActuator(Actuator actuator) {
		this.actuator = actuator;
	}
	
	public void setScoreManager(ScoreManager scoreManager) {
		this.scoreManager = scoreManager;
	}
    /// <summary>
    /// Warnings are re-armed before setup resets the rest of the round.
    /// </summary>
    public void restart() {
        isOutMoveLast = false;
        isOutMoveFirst = false;
        actuator.restart();
        setup();
    }
	/// <summary>
	/// Five zeroed slots; Start looks each index up in ITEM_LIST.
	/// </summary>
	public static void initItemList() {
		itemList = new int[5];
		// Empty slots reserve no gems.
		Item.GemsAmount = 0;
	}
	
	public static void removeSelectTileEvent() {
		SelectedTileItemHandle -= SelectedTileItemHandle;
		SelectedTileDidMistakeHandle -= SelectedTileDidMistakeHandle;
	}
	
	/// <summary>
	/// Sets the target rather than adding to the clock, so after a time-out the clock rises to
	/// ExtraTime; the time criteria grow by ExtraTime through extraTimeCount as well.
	/// </summary>
	private void addExtraTime() {
		extraTimeCount++;
		targetCountdown = ExtraTime;
	}
	
	/// <summary>
	/// Resets the moves-left display to ExtraMove and resumes play; CheckMoveCount's limit grows by
	/// the same amount, e.g. a 20-move limit becomes 26 with ExtraMove 6.
	/// </summary>
	private void addExtraMove() {
		extraMoveCount++;
		moveCountdown = ExtraMove;
		b_over = false;
	}

	private bool isNormalTile(Tile tile) {
		return tile.IsNormal;
	}
	
	private bool isEmptyTile(Tile tile) {
		return tile.Type == (int) TileType.EMPTY;
	}
	
	public bool isReversibleOnce() {
		return isReversible(1);
	}
	
	/// <summary>
	/// The bottom grid must stay, so rewinding turn steps needs turn + 1 saved grids; one undo
	/// needs two.
	/// </summary>
	public bool isReversible(int turn) {
		return turn < gridStack.Count;
	}
	
	private void reverseOnce() {
		reverseRecent(1);
	}
	
	private void reverseRecent() {
		reverseRecent(defaultReverseCount);
	}
	
	/// <summary>
	/// Starts a rewind only when none is running and no tile is animating; reverse takes the first
	/// step and onTileStable each later one.
	/// </summary>
	private void reverseRecent(int turn) {
		if (isReversible(turn) && actuator.isAllTilesStable() && reverseTurn == 0) {
			actuator.undoAnimation();
			reverseTurn = turn;
			reverse();
		}
	}
	
	/// <summary>
	/// Each step pops the live state, walks tiles back on the live grid so the actuator can animate
	/// it, then replaces the grid with a clone of the new top so later moves leave the stored copy
	/// untouched.
	/// </summary>
	private void reverse() {
		if (reverseTurn > 0) {
			gridStack.Pop();
			beforeActuationReverse();
			actuate(true);
			afterActuationReverse();
			grid = gridStack.Peek().clone();
			
			reverseTurn--;
		}
		// Also reached when no steps are left, which ends a rewind: play resumes and Moved
		// listeners refresh.
		if (reverseTurn == 0) {
			b_over = false;
			if (Moved != null) {
				Moved();
			}
		}
	}
	
	/// <summary>
	/// During an unfinished tutorial stage a pick must match the scripted "x,y" cell for its index,
	/// or the mistake event fires and the pick is ignored. A pick is then kept only if new and
	/// passing the condition for its index, e.g. fly's first pick must be a normal tile and its
	/// second an empty placeholder.
	/// </summary>
	public void selectTile(Tile tile) {
		if (StageEngine.stage != null && !PlayerPrefs.HasKey("Tutorial_Stage_" + StageEngine.stage) && CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int) StageEngine.stage) && CommonConfig.TUTORIAL_STAGE_INFO[(int) StageEngine.stage].ContainsKey(CommonConfig.TUTORIAL_STEP)) {
			tutorialTilePosition = CommonConfig.TUTORIAL_STAGE_INFO[(int) StageEngine.stage][CommonConfig.TUTORIAL_STEP].optional;
			
			if (tutorialTilePosition[selectedTileList.Count] == (tile.x + "," + tile.y)) {
				isTileSelected = true;
			}
			else {
				if (SelectedTileDidMistakeHandle != null) {
					SelectedTileDidMistakeHandle();
				}
				isTileSelected = false;
			}
		}
		else {
			isTileSelected = true;
		}
		
		if (isTileSelected && (!selectedTileList.Contains(tile) && CommonConfig.ITEM_SELECT_TILE_CONDITION[itemToUse][selectedTileList.Count](tile))) {
			selectedTileList.Add(tile);
			
			if (itemToUse.Equals("swap")) {
				actuator.destroyAllTilesChooseAnimation();
				actuator.swapTileAnimation(tile);
				actuator.setAllTilesChooseAnimation();
			}
			else if (itemToUse.Equals("fly") && selectedTileList.Count == 1) {
				actuator.destroyAllTilesChooseAnimation();
				actuator.flyTileAnimation(tile);
				actuator.setAllEmptyChooseAnimation();
			}
			
			// Tutorial listeners hear of the pick after both tiles for swap or fly, and after
			// every pick for other items.
			if (StageEngine.stage != null && !PlayerPrefs.HasKey("Tutorial_Stage_" + StageEngine.stage) && CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int) StageEngine.stage)) {
				if (itemToUse.Equals("swap") || itemToUse.Equals("fly")) {
					if (selectedTileList.Count == 2 && SelectedTileItemHandle != null) {
						SelectedTileItemHandle();
					}
				}
				else if (SelectedTileItemHandle != null) {
					SelectedTileItemHandle();
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the picked tiles, then restarts history at the current board so undo cannot bring
	/// them back.
	/// </summary>
	private void smashTile() {
		foreach (Tile tile in selectedTileList) {
			grid.removeTile(tile);
			actuator.removeTile(tile);
		}
		actuator.destroyAllHiddenTiles();
		clearGridStack();
		saveGridState();
	}
	
	/// <summary>
	/// Smash is allowed only with at least two tiles, so one always remains.
	/// </summary>
	private bool isSmashable() {
		return actuator.countTiles() > 1;
	}
	
	/// <summary>
	/// Locked tiles are skipped by move and cannot be merged into until decrementLockTurn clears
	/// them; locking can leave no legal move, which ends the game at once.
	/// </summary>
	private void lockTile() {		
		foreach (Tile tile in selectedTileList) {
			tile.setLockTurn(defaultLockTurn);
			actuator.lockTileAnimation(tile);
		}
		
		if (movesAvailable() == false) {
			prepareToEndGame();
		}
	}
	
	/// <summary>
	/// Puts a placeholder on every free cell as fly's landing targets; leaveUseItemState removes
	/// them.
	/// </summary>
	private void createEmptyTiles() {
		int width = grid.cells.GetLength(0);
		int height = grid.cells.GetLength(1);
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				Position cell = new Position(i, j);
				Tile tile = grid.cellContent(cell);
				if (tile == null) {
					actuator.instantiateEmptyTile(cell);
				}
			}
		}
	}
	
	/// <summary>
	/// Exchanges the cells of the two picks, two tiles for swap or a tile and a placeholder for
	/// fly. Both leave the grid first so neither insert lands on an occupied cell, and only picks
	/// whose IsNormal holds go back in. History then restarts at the new board.
	/// </summary>
	private void swapTile() {
		if (selectedTileList.Count != 2) {
			return;
		}
		
		grid.removeTile(selectedTileList[0]);
		grid.removeTile(selectedTileList[1]);
		
		// Both cells are copied before either update, since the second update needs the first
		// tile's old cell.
		Position firstPosition = new Position(selectedTileList[0].x, selectedTileList[0].y);
		Position secondPosition = new Position(selectedTileList[1].x, selectedTileList[1].y);
		
		selectedTileList[0].updatePosition(secondPosition);
		selectedTileList[1].updatePosition(firstPosition);
		
		if (selectedTileList[0].IsNormal) {
			grid.insertTile(selectedTileList[0]);
		}
		
		if (selectedTileList[1].IsNormal) {
			grid.insertTile(selectedTileList[1]);
		}

		actuator.destroyAllHiddenTiles();
		actuator.destroyAllEmptyTiles();
		clearGridStack();
		saveGridState();
		actuate(false);
		
		if (movesAvailable() == false) {
			prepareToEndGame();
		}
	}
	
	private void setDoubleScore() {
		setDoubleScoreTurn(defaultDoubleScoreTurn);
	}
	
	private bool isDoubleScore() {
		return doubleScoreTurn > 0;
	}
	
	private void setDoubleScoreTurn(int turn) {
		doubleScoreTurn = turn;
	}
	
	/// <summary>
	/// Read by sendScore, which doubles the submitted exp.
	/// </summary>
	private void setDoubleExp() {
		isDoubleExp = true;
	}

	/// <summary>
	/// Doubles both spawn values in addRandomTile for the rest of the round.
	/// </summary>
	private void setDoubleBorn() {
		isDoubleBorn = true;
	}
	
	/// <summary>
	/// Ignored once the game is over; from NORMAL it enters item picking and from any other state
	/// it cancels. itemToUse must be set first because enterUseItemState looks it up.
	/// </summary>
	public void toggleUseItemState() {
		if (!isGameTerminated()) {
			if (state == (int) State.NORMAL) {
				enterUseItemState();
			}
			else {
				leaveUseItemState();
			}
		}
	}
	
	/// <summary>
	/// Normal tile animation stops and choosable tiles are highlighted before any pre-callback,
	/// such as fly's placeholders, runs.
	/// </summary>
	private void enterUseItemState() {
		state = (int) State.SELECT_ITEM;
		actuator.setAllTilesAnimation(false, false);
		actuator.setAllTilesChooseAnimation();
		
		if (CommonConfig.ITEM_PRE_CALLBACK.ContainsKey(itemToUse)) {
			CommonConfig.ITEM_PRE_CALLBACK[itemToUse]();
		}
	}
	
	/// <summary>
	/// PREPARE is left untouched so a pending start-tile step still runs. IsWin returns to null,
	/// and the double-score background reappears while that bonus lasts.
	/// </summary>
	private void leaveUseItemState() {
		if (state != (int) State.PREPARE) {
			state = (int) State.NORMAL;
		}
		
		actuator.destroyAllTilesChooseAnimation();
		actuator.destroyAllEmptyTiles();
		actuator.destroyFlyAnimation();
		actuator.setAllTilesAnimation(true, false);
		
		scoreManager.IsWin = null;
		if (isDoubleScore()) {
			actuator.showBackBg();
		}
	}
	
	/// <summary>
	/// True once the picks reach the item's condition count, which lets Update use the item.
	/// </summary>
	public bool IsSelectedTileConditionMet {
		get {
			return selectedTileList.Count >= CommonConfig.ITEM_SELECT_TILE_CONDITION[itemToUse].Count;
		}
	}
	
	/// <summary>
	/// The handler runs before the stock drops, and itemCount must already hold itemToUse.
	/// </summary>
	public void useItem() {
		CommonConfig.ITEM_CALLBACK[itemToUse]();
		itemCount[itemToUse] = itemCount[itemToUse] - 1;
			
		postUseItem(itemToUse);
	}
	
	/// <summary>
	/// Shared tail of every item use, also reachable through itemUsedCallback.
	/// </summary>
	public void postUseItem(string itemName) {
		actuator.playItemSound(itemName);
		leaveUseItemState();
		if (ItemUsed != null) {
			ItemUsed();
		}
		usedItemList.Add(itemName);
		Singleton<TrackController>.instance.SendEventUseItem(itemName);
	}
	
	/// <summary>
	/// Covers the three picking phases only; PREPARE, NORMAL and the ending states do not count.
	/// </summary>
	public bool InUseItemStates {
		get {
			return state == (int) State.SELECT_ITEM || state == (int) State.SELECT_TILE || state == (int) State.USE_ITEM;
		}
	}
	
	/// <summary>
	/// Shows each warning once when what is left falls to a percentage of the initial amount, e.g.
	/// a threshold of 25 with 60 initial fires at 15 or less. The last threshold is tested first,
	/// so if both are crossed together it shows now and the first one on the next call.
	/// </summary>
	private void CheckOutMove(float initCountMove, float countMove) {
		if (initCountMove * Actuator.outMoveLast / 100f >= countMove && !isOutMoveLast) {
			isOutMoveLast = true;
			actuator.showOutMove(Actuator.outMoveLast);
            return;
		}
        else if (initCountMove * Actuator.outMoveFirst / 100f >= countMove && !isOutMoveFirst) {
			isOutMoveFirst = true;
            actuator.showOutMove(Actuator.outMoveFirst);
			return;
		}
	}
	
	/// <summary>
	/// Parses "x,y" targets, records them and places a star overlay on each; a repeated cell makes
	/// the dictionary Add throw.
	/// </summary>
	private void PreCheckStarTileInPosition(string[] parameterList) {
		foreach (string parameter in parameterList) {
			string[] targetPosition = parameter.Split(',');
			Position position = new Position(int.Parse(targetPosition[0]), int.Parse(targetPosition[1]));

			targetPositionList.Add(position);
			
			tileOverlayDictionary.Add(position, actuator.instantiateTileOverlay (position, (int) TileOverlay.Type.STAR, 1));
		}
	}
	
	/// <summary>
	/// Every target must have held a star tile on some check; reached cells stay complete.
	/// </summary>
	private bool CheckStarTileInPosition(string[] parameter) {
		bool pass = true;
		foreach (Position position in targetPositionList) {
			if (!completedPositionList.Contains(position) && !this.CheckStarTileInPosition(position)) {
				pass = false;
			}
		}
		return pass;
	}
	
	/// <summary>
	/// A hit marks the cell done, plays its effect and ages its overlay.
	/// </summary>
	private bool CheckStarTileInPosition(Position position) {
		Tile tile = grid.cellContent(position);
		if (tile != null && tile.IsStar) {
			actuator.ShowLightBallEffect(position);
			completedPositionList.Add(position);
			tileOverlayDictionary[position].decreaseAge();
			return true;
		}
		return false;
	}
	
	private bool CheckSimultaneousMergeCount(string[] parameter) {
		int simultaneousCount = int.Parse(parameter[0]);
		int mergeCount = int.Parse(parameter[1]);
		
		return this.CheckSimultaneousMergeCount(simultaneousCount, mergeCount);
	}
	
	/// <summary>
	/// Counts moves with at least simultaneousCount merges at once: parameters "3","2" pass after
	/// the second such move.
	/// </summary>
	private bool CheckSimultaneousMergeCount(int simultaneousCount, int mergeCount) {
		if (lastMergeList.Count >= simultaneousCount) {
			foreach (Position position in lastMergeList.Keys) {
				actuator.ShowLightBallEffect(position);
			}
			simultaneousMergeCount++;
		}
		return simultaneousMergeCount >= mergeCount;
	}
	
	/// <summary>
	/// Each entry is "x,y,count", e.g. "1,2,3" needs three merges on cell (1,2).
	/// </summary>
	private void PreCheckMergeCountInPosition(string[] parameterList) {
		foreach (string parameter in parameterList) {
			string[] parameterSplit = parameter.Split(',');
			Position position = new Position(int.Parse(parameterSplit[0]), int.Parse(parameterSplit[1]));
			int mergeCount = int.Parse(parameterSplit[2]);
			
			positionMergeCountParameter.Add(position, mergeCount);
			tileOverlayDictionary.Add(position, actuator.instantiateTileOverlay (position, (int) TileOverlay.Type.MERGE, mergeCount));
		}
	}
	
	/// <summary>
	/// Passes when every targeted cell has reached its count; counts build up over the whole round.
	/// </summary>
	private bool CheckMergeCountInPosition(string[] parameter) {
		bool pass = true;
		foreach (Position position in positionMergeCountParameter.Keys) {
			int mergeCount = positionMergeCountParameter[position];
			if (!this.CheckMergeCountInPosition(position, mergeCount)) {
				pass = false;
			}
		}
		return pass;
	}
	
	private bool CheckMergeCountInPosition(Position position, int mergeCount) {
		if (positionMergeCount.ContainsKey(position) && (positionMergeCount[position] >= mergeCount)) {
			return true;
		}
		return false;
	}
	
	private bool CheckSimultaneousTiles(string[] parameter) {
		int value = int.Parse(parameter[0]);
		int count = int.Parse(parameter[1]);
		
		return this.CheckSimultaneousTiles(value, count);
	}
	
	/// <summary>
	/// Passes only with exactly count tiles of value on the board, so having more fails until some
	/// merge away. The score display refreshes when the count changes and on the round's first
	/// check.
	/// </summary>
	private bool CheckSimultaneousTiles(int value, int count) {
		oldSimultaneousTileCount = simultaneousTileCount;
		simultaneousTileCount = actuator.countTiles(value);
		
		if (oldSimultaneousTileCount != simultaneousTileCount) {
			actuator.updateScore();
		}
		
		if (isFirstTimeToCheck) {
			isFirstTimeToCheck = false;
			actuator.updateScore();
		}
		
		foreach (Position position in lastMergeList.Keys) {
			if (value == lastMergeList[position]) {
				actuator.ShowLightBallEffect(position);
			}
		}

		return simultaneousTileCount == count;
	}
	
	private bool CheckStarTileValue(string[] parameter) {
		int value = int.Parse(parameter[0]);
		
		return this.CheckStarTileValue(value);
	}
	
	/// <summary>
	/// Passes while a star tile of value is on the board.
	/// </summary>
	private bool CheckStarTileValue(int value) {
		int oldStarTileValue = starTileValue;
		bool isStarTileExist = actuator.isStarTileValueExist(value);
		
		// isStarTileValueExist records the star tile's value in starTileValue, so the effect plays
		// when that value changed and the star tile merged on this move.
		if (positionStarTile != null && lastMergeList.ContainsKey(positionStarTile) && oldStarTileValue != starTileValue) {
			actuator.ShowLightBallEffect(positionStarTile);
		}
		
		return isStarTileExist;
	}
	
	private bool CheckHighestTileInMove(string[] parameter) {
		int tileValue = int.Parse(parameter[0]);
		int move = int.Parse(parameter[1]);
		
		return this.CheckHighestTileInMove(tileValue, move);
	}
	
	/// <summary>
	/// Records the highest tile for move's record effect, then passes once it reaches value within
	/// the move limit plus ExtraMove per extra_move used, e.g. 20 + 1 × 6 = 26 moves.
	/// </summary>
	private bool CheckHighestTileInMove(int value, int move) {
		highestTile = scoreManager.HighestTile;
		
		return scoreManager.HighestTile >= value && moveCount <= (move + extraMoveCount * ExtraMove);
	}
	
	private bool CheckScoreInMove(string[] parameter) {
		int score = int.Parse(parameter[0]);
		int move = int.Parse(parameter[1]);
		
		return this.CheckScoreInMove(score, move);
	}
	
	/// <summary>
	/// Same limit rule as the highest-tile check, applied to the score.
	/// </summary>
	private bool CheckScoreInMove(int value, int move) {
		highestScore = scoreManager.Score;
		
		return scoreManager.Score >= value && moveCount <= (move + extraMoveCount * ExtraMove);
	}
	
	/// <summary>
	/// Saga grants a share of the level's clock, other modes the fixed extraTime.
	/// </summary>
	private float ExtraTime {
		get {
			if (mode == (int) Mode.SAGA) {
				return extraTimePercentage * initialCountdown;
			}
			return extraTime;
		}
	}
	
	private bool CheckHighestTileInTime(string[] parameter) {
		int tileValue = int.Parse(parameter[0]);
		int time = int.Parse(parameter[1]);
		return this.CheckHighestTileInTime(tileValue, time);
	}
	
	/// <summary>
	/// The limit grows by ExtraTime per extra_time used: a 60-second limit with one 12-second grant
	/// lets countup reach 72.
	/// </summary>
	private bool CheckHighestTileInTime(int value, int time) {
		highestTile = scoreManager.HighestTile;
		
		return scoreManager.HighestTile >= value && countup <= (time + extraTimeCount * ExtraTime);
	}
	
	private bool CheckScoreInTime(string[] parameter) {
		int score = int.Parse(parameter[0]);
		int time = int.Parse(parameter[1]);
		
		return this.CheckScoreInTime(score, time);
	}
	
	private bool CheckScoreInTime(int value, int time) {
		highestScore = scoreManager.Score;
		
		return scoreManager.Score >= value && countup <= (time + extraTimeCount * ExtraTime);
	}
	
	/// <summary>
	/// A non-positive limit means this fail criterion never fires.
	/// </summary>
	private bool CheckTimeCount(string[] parameter) {
		float timer = float.Parse(parameter[0]);
		if (timer > 0) {
			return this.CheckTimeCount(timer);
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Fails once countup reaches the limit plus granted time, recording OUT_OF_TIME.
	/// </summary>
	private bool CheckTimeCount(float timer) {
		bool haveNotEnoughTimeCount = countup >= (timer + extraTimeCount * ExtraTime);
		if (haveNotEnoughTimeCount) {
			loseReason = (int) LoseReason.OUT_OF_TIME;
		}
		return haveNotEnoughTimeCount;
	}
	
	/// <summary>
	/// Truncates, so 0.2 of 12 moves gives 2 and fewer than 5 moves give 0.
	/// </summary>
	private int ExtraMove {
		get {
			return (int) (extraMovePercentage * initialMoveCountdown);
		}
	}
	
	private bool CheckMoveCount(string[] parameter) {
		int move = int.Parse(parameter[0]);
		
		return this.CheckMoveCount(move);
	}
	
	/// <summary>
	/// Fails once moveCount reaches the limit plus granted moves, recording OUT_OF_MOVE; it also
	/// shows the low-move warnings against moveCountdown.
	/// </summary>
	private bool CheckMoveCount(int move) {
		bool haveNotEnoughMove = moveCount >= (move + extraMoveCount * ExtraMove);
		CheckOutMove(move, moveCountdown);
		if (haveNotEnoughMove) {
			loseReason = (int) LoseReason.OUT_OF_MOVE;
		}
		return haveNotEnoughMove;
	}
	
	/// <summary>
	/// Each move that completes a doubling chain counts once and flashes the last merged cell;
	/// parameters "4","16","2" need two completed chains.
	/// </summary>
	private bool CheckContinuousMerge(string[] parameter) {
		int from = int.Parse(parameter[0]);
		int to = int.Parse(parameter[1]);
		int count = int.Parse(parameter[2]);
		
		if (this.CheckContinuousMerge(from, to)) {
			continuousMergeCount++;
            actuator.ShowLightBallEffect(positionContinuousMerge);
            LogManager.Log("Continuous Merged");
		}
		
		return continuousMergeCount >= count;
	}
	
	/// <summary>
	/// Walks the per-move sets oldest first, starting a chain at each set holding from and
	/// extending a chain when the next set holds double its last value; chains not extended by a
	/// set are dropped. E.g. sets {4}, {8, 2}, {16} build 4, 8, 16 and pass for from 4 and to 16.
	/// </summary>
	private bool CheckContinuousMerge(int from, int to) {
		bool pass = false;
		int? belongToKey = null;
		Dictionary<int, List<int>> mergeTrace = new Dictionary<int, List<int>>();
		int mergeTraceKey = 0;
		
		foreach (HashSet<int> continuousMergeSet in continuousMergeList) {
			List<int> touchedKey = new List<int>();
			foreach (int number in continuousMergeSet) {
				if (number == from) {
					mergeTrace.Add(mergeTraceKey, new List<int>());
					mergeTrace[mergeTraceKey].Add(number);
					touchedKey.Add(mergeTraceKey);
				}
				else {
					foreach (int key in mergeTrace.Keys) {
						List<int> mergeTraceValue = mergeTrace[key];
						if (number == (mergeTraceValue[mergeTraceValue.Count - 1] * 2)) {
							mergeTraceValue.Add(number);
							touchedKey.Add(key);
							if (number == to) {
								pass = true;
								belongToKey = key;
								break;
							}
						}
					}
				}
			}
			// The key equals the index of the set where a chain began, which the rebuild below
			// relies on.
			mergeTraceKey++;
			
			foreach (int key in mergeTrace.Keys.Except(touchedKey).ToList()) {
				mergeTrace.Remove(key);
			}
		}
		
		// On success the history is rebuilt from the unfinished chains only, putting chain k's
		// j-th value at index k + j, so the finished chain cannot count again while the others
		// keep their progress.
		if (pass) {
			continuousMergeList = new List<HashSet<int>>();
			if (belongToKey != null) {
				mergeTrace.Remove((int) belongToKey);
			}
			foreach (int key in mergeTrace.Keys) {
				for (int j = 0; j < mergeTrace[key].Count; j++) {
      				while (continuousMergeList.Count <= (key + j)) {
						continuousMergeList.Add(new HashSet<int>());
					}
					continuousMergeList[key + j].Add(mergeTrace[key][j]);
				}
			}
		}

		return pass;
	}
	
	/// <summary>
	/// Entries are "x,y,value", and the overlay shows the target value.
	/// </summary>
	private void PreCheckTileValueInPosition(string[] parameterList) {
		foreach (string parameter in parameterList) {
			string[] parameterSplit = parameter.Split(',');
			Position position = new Position(int.Parse(parameterSplit[0]), int.Parse(parameterSplit[1]));
			int tileValue = int.Parse(parameterSplit[2]);
			
			targetPositionParameter.Add(position, tileValue);
			tileOverlayDictionary.Add(position, actuator.instantiateTileOverlay(position, (int) TileOverlay.Type.VALUEPOINT, 1, tileValue)); // last parameter is targetTileValue
		}
	}
	
	/// <summary>
	/// Passes when every target cell has held its value on some check; done cells are skipped.
	/// </summary>
	private bool CheckTileValueInPosition(string[] parameter) {
		bool pass = true;
		foreach (Position position in targetPositionParameter.Keys) {
			if (!completedPositionList.Contains(position) && !this.CheckTileValueInPosition(position, targetPositionParameter[position])) {
				pass = false;
			}
		}
		return pass;
	}
	
	private bool CheckTileValueInPosition(Position position, int value) {
		Tile tile = grid.cellContent(position);
		if (tile != null && tile.value == value) {
			actuator.ShowLightBallEffect(position);
			completedPositionList.Add(position);
			tileOverlayDictionary[position].decreaseAge();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Entries are "x,y,age": each places a treasure tile that needs age neighbouring merges,
	/// counted down in move.
	/// </summary>
	private void PreCheckMergeInVicinity(string[] parameterList) {
		mergeCountInVicinity = 0;
		
		foreach (string parameter in parameterList) {
			string[] targetPosition = parameter.Split(',');
			Position position = new Position(int.Parse(targetPosition[0]), int.Parse(targetPosition[1]));
			int age = int.Parse(targetPosition[2]);

			Tile tile = actuator.InitializeTreasureTile(position, age);
			blockTileList.Add(tile);
			grid.insertTile(tile);
		}
	}
	
	/// <summary>
	/// Passes when every treasure tile's age is zero or below, and at once when there are none.
	/// </summary>
	private bool CheckMergeInVicinity(string[] parameter) {
		bool pass = true;
		foreach (Tile tile in blockTileList) {
			if (tile.age > 0) {
				pass = false;
			}
		}
		return pass;
	}
	
	/// <summary>
	/// Collects the up to four neighbours that lie on the board.
	/// </summary>
	public List<Position> GetVicinityPositions(Position position) {
		// Bounds come from the static size; a corner such as (0,0) yields only (1,0) and (0,1).
		List<Position> result = new List<Position>();

        #region Left
		if (position.x > 0) {
			result.Add(new Position(position.x - 1, position.y));
		}
        #endregion
		
        #region Right
		if (position.x < size - 1) {
			result.Add(new Position(position.x + 1, position.y));
		}
        #endregion

        #region Up
		if (position.y > 0) {
			result.Add(new Position(position.x, position.y - 1));
		}
        #endregion

        #region Down
		if (position.y < size - 1) {
			result.Add(new Position(position.x, position.y + 1));
		}
        #endregion
		return result;
	}
	
	/// <summary>
	/// Acts only once the last animating tile settles: it first continues a pending rewind, then
	/// ends the game if it is over or decided, but not while a rewind still has steps. A saga round
	/// that ended undecided, such as by no move left, counts as a loss.
	/// </summary>
	public void onTileStable() {
		if (actuator.isAllTilesStable()) {
			actuator.setAllTilesNotToBeDestroy();
			if (reverseTurn > 0) {
				reverse();
			}
			if (isGameTerminated() || scoreManager.IsWin != null) {
				if (reverseTurn == 0) {
					if (mode == (int) Mode.SAGA) {
						if (scoreManager.IsWin == null) {
							scoreManager.IsWin = false;
						}
					}
					prepareToEndGame();
				}
			}
		}
	}

	/// <summary>
	/// Exp doubles when expx2 was used; both score calls get setOutOfMoveAction so the game-over
	/// popup can choose its follow-up.
	/// </summary>
	private void sendScore() {
		int exp = isDoubleExp ? scoreManager.Exp * 2 : scoreManager.Exp;
		LoadingManager.ShowLoading(false);
		actuator.instantiatePopupGameOver();
		scoreManager.retrieveNextNearestFriendScore(mode, (int) score, StageEngine.stage, weekly, setOutOfMoveAction);	
		scoreManager.addScore(mode, (int) score, countup, moveCount, scoreManager.HighestTile, StageEngine.stage, scoreManager.IsWin, weekly, exp, setOutOfMoveAction);
		isSendScore = true;

		Singleton<TrackController>.instance.SendEventFruitUnLock(scoreManager);
	}
	
	/// <summary>
	/// The ENDING_GAME guard makes later calls do nothing. The lucky draw counter grows by 1
	/// outside saga and 2 in saga, only for signed-in players past the display stage whose key
	/// exists; a missing key is created at 0, so that ending adds nothing.
	/// </summary>
	private void prepareToEndGame() {
		if (state != (int) State.ENDING_GAME) {
			if (loseReason != null) {
				LogManager.Log("Lose Reason : " + (int) loseReason);
				Singleton<TrackController>.instance.loseReason = loseReason;
			}
			state = (int) State.ENDING_GAME;
			sendScore();
			actuator.setAllTilesAnimation(false, false);
			
			if (PlayerInfo.IsLoggedIn) {
				if (PlayerPrefs.HasKey("LuckyDraw") && ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_LUCKY_STAGE) {
					if (mode != (int) Mode.SAGA) {
						PlayerPrefs.SetInt("LuckyDraw", PlayerPrefs.GetInt("LuckyDraw") + 1);
					}
					else {
						PlayerPrefs.SetInt("LuckyDraw", PlayerPrefs.GetInt("LuckyDraw") + 2);
					}
					PlayerPrefs.Save();
				}
				
				if (!PlayerPrefs.HasKey("LuckyDraw")) {
					PlayerPrefs.SetInt("LuckyDraw", 0);
					PlayerPrefs.Save();
				}		
			}
		}
	}
	
	/// <summary>
	/// Drops the popup and submits again, bypassing prepareToEndGame's guard.
	/// </summary>
	public void retryToSendScore() {
		actuator.destroyPopupGameOver();
		sendScore();
	}
	
	/// <summary>
	/// Walks each tile on the live grid one step back: a moved tile pops its last saved position,
	/// while a merged tile revives both parents at their earlier cells, takes its value off the
	/// score and restores each parent's previousPosition, or its firstMergedFrom when none is left.
	/// Undoing a merge of two 8s takes 16 off.
	/// </summary>
	private void beforeActuationReverse() {
		int width = grid.cells.GetLength(0);
		int height = grid.cells.GetLength(1);
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				Position position = new Position(i, j);
				Tile tile = grid.cellContent(position);
				if (tile != null) {
					if (tile.previousPositions.Count > 0) {
						tile.updatePosition(tile.previousPositions.Pop());
					}
					else if (tile.MergedFrom != null && tile.MergedFrom.Length == 2) {
						tile.MergedFrom[0].show();
						tile.MergedFrom[1].show();

						tile.MergedFrom[0].updatePosition(tile.MergedFrom[0].previousPositions.Pop());
						tile.MergedFrom[1].updatePosition(tile.MergedFrom[1].previousPositions.Pop());
						score -= tile.value;
						if (tile.MergedFrom[0].previousPositions.Count > 0) {
							tile.MergedFrom[0].previousPosition = tile.MergedFrom[0].previousPositions.Peek();
						}
						else {
							tile.MergedFrom[0].previousPosition = null;
							tile.MergedFrom[0].MergedFrom = tile.MergedFrom[0].firstMergedFrom;
						}

						if (tile.MergedFrom[1].previousPositions.Count > 0) {
							tile.MergedFrom[1].previousPosition = tile.MergedFrom[1].previousPositions.Peek();
						}
						else {
							tile.MergedFrom[1].previousPosition = null;
							tile.MergedFrom[1].MergedFrom = tile.MergedFrom[1].firstMergedFrom;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// After the rewind is drawn, each tile that moved gets the next older saved position as
	/// previousPosition, or none with MergedFrom restored from firstMergedFrom.
	/// </summary>
	private void afterActuationReverse() {
		int width = grid.cells.GetLength(0);
		int height = grid.cells.GetLength(1);
		for (int i = 0; i < width; i++) {
	    	for (int j = 0; j < height; j++) {
				Position position = new Position(i, j);
				Tile tile = grid.cellContent(position);
				if (tile != null && tile.previousPosition != null) {
					if (tile.previousPositions.Count > 0) {
						tile.previousPosition = tile.previousPositions.Peek();
					}
					else {
						tile.previousPosition = null;
						tile.MergedFrom = tile.firstMergedFrom;
					}
				}
			}
		}
	}
	
	public bool isGameTerminated() {
		return b_over;
	}
	
	/// <summary>
	/// Resets the round and sets PREPARE so the next Update places start tiles. Criteria
	/// collections are recreated before the pre-criteria run because those handlers add to them,
	/// and the grid is built first because PreCheckMergeInVicinity inserts treasure tiles.
	/// </summary>
	private void setup() {
		MemoryManager.ClearMemory();

		// A fixed seed makes test spawns repeat.
		if (Config.TEST_MODE && !Config.RANDOM_TILE) {
            UnityEngine.Random.seed = 0;
        }
		
		state = (int) State.PREPARE;
		grid = new Grid(size);
		clearGridStack();
		completedGoalCriteriaList = new List<CriteriaFunction>();
		score = 0;
		moveCount = 0;
		generation = 0;
		countup = 0;
		extraTimeCount = 0;
		extraMoveCount = 0;
		doubleScoreTurn = 0;
		simultaneousMergeCount = 0;
		simultaneousTileCount = 0;
		continuousMergeCount = 0;
		b_over = false;
		isDoubleBorn = false;
		isDoubleExp = false;
		targetCountdown = null;
		loseReason = null;
		continuousMergeList = new List<HashSet<int>>();
		
		weekly = false;
		// Rounds outside saga have no stage and are flagged weekly for the score calls.
		if (mode != (int) Mode.SAGA) {
			StageEngine.stage = null;
			weekly = true;
		}

		scoreManager.init();
		scoreManager.retrieveBestScore(mode, StageEngine.stage, weekly);
		
		moveCount = 0;
		simultaneousMergeCount = 0;
		starTileValue = 0;
		highestTile = 0;
		highestScore = 0;
		tileOverlayDictionary = new Dictionary<Position, TileOverlay>();
		blockTileList = new List<Tile>();
		targetPositionList = new List<Position>();
		targetPositionParameter = new Dictionary<Position, int>();
		completedPositionList = new List<Position>();
		positionMergeCount = new Dictionary<Position, int>();
		positionMergeCountParameter = new Dictionary<Position, int>();
		
		// Untimed rounds keep countdown at 0, and Update never lowers it for them.
		if ((mode == (int) Mode.SURVIVAL) || (mode == (int) Mode.SAGA && initialCountdown > 0)) {
			countdown = initialCountdown;
		} else {
			countdown = 0;
		}
		
		moveCountdown = initialMoveCountdown;
		
		// Setup the success / fail criteria
		if (goalCriteriaList != null) {
			// The flags switch on per-move effects in move; only criteria with a registered
			// pre-callback, such as cell targets, get set-up work.
			foreach (CriteriaFunction criteriaFunction in goalCriteriaList) {
				// For CheckHighestTile in move or CheckHighestTile in time
				if (criteriaFunction.name.Equals("CheckHighestTileInMove") || 
					criteriaFunction.name.Equals("CheckHighestTileInTime")) {
					isCheckHighestTile = true;
				}
				// For standalone criterion
				else if (criteriaFunction.name.Equals("CheckContinuousMerge")) {
					isCheckContinuousMerge = true;
				}
				
				if (CommonConfig.PRE_CRITERIA_CALLBACK.ContainsKey(criteriaFunction.name)) {
					CommonConfig.PRE_CRITERIA_CALLBACK[criteriaFunction.name](criteriaFunction.parameter);
				}
			}
		}
	}
	
	/// <summary>
	/// Scripted tiles replace random ones when generation 0 has an entry; otherwise startTiles
	/// random spawns run, each of which may place several tiles.
	/// </summary>
	private void addStartTiles() {
		if (spawnTileList != null && spawnTileList.ContainsKey(generation)) {
			addDeterministicTiles();
		}
        else {
			for (int i = 0; i < startTiles; i++) {
				addRandomTile();
			}
		}
	}
	
	/// <summary>
	/// Runs after the previous actuate advanced generation, so the n-th move reads
	/// spawnTileList[n].
	/// </summary>
	private void addNewTile() {
		if (spawnTileList != null && spawnTileList.ContainsKey(generation)) {
			addDeterministicTiles();
		}
        else {
			addRandomTile();
		}
	}
	
	/// <summary>
	/// Places SPAWN_COUNT tiles for this size, or one, each on a random free cell and skipped when
	/// the board is full. Random.Range with ints excludes its upper bound, so 9 of 99 results, 90
	/// to 98, give the larger value: 4, or 8 with 4-8 active.
	/// </summary>
	private void addRandomTile() {
		int tileStart = 2, tileEnd = 4;
        if (Config.TEST_MODE) {
			tileStart = Config.TILE_START;
			tileEnd = Config.TILE_END;
		}
		
		if (isDoubleBorn){
			tileStart *= 2;
			tileEnd *= 2;
		}

		int spawnCount = 1;
		if (CommonConfig.SPAWN_COUNT.ContainsKey(size)){
			spawnCount = CommonConfig.SPAWN_COUNT[size];
		}
		
		for (int i=0;i<spawnCount;i++){
			if (grid.cellsAvailable()) {
				int tileValue = UnityEngine.Random.Range(0, 99)>=90? tileEnd: tileStart;
				Tile tile = actuator.instantiateTile(grid.randomAvailableCell(), tileValue);
				grid.insertTile(tile);
			}
		}
	}
	
	/// <summary>
	/// Each entry goes to its cell as an obstacle or with its value, type and age; an occupied cell
	/// gets a random spawn instead.
	/// </summary>
	private void addDeterministicTiles() {
		foreach (TileProperty tileProperty in spawnTileList[generation]) {
			Tile tile = null;
			
			if (grid.cellAvailable(tileProperty.position)) {
				if (tileProperty.type == (int) TileType.OBSTACLE) {
					tile = actuator.instantiateObstacleTile(tileProperty.position);
				}
				else {
					tile = actuator.instantiateTile(tileProperty.position, tileProperty.value, tileProperty.type, false, tileProperty.age);
				}
				
				grid.insertTile(tile);
			}
			else {
				addRandomTile();
			}
		}
	}
	
	/// <summary>
	/// Hidden tiles held by the old history are destroyed before an empty stack replaces it.
	/// </summary>
	private void clearGridStack() {
		if (gridStack != null) {
			foreach (Grid g in gridStack) {
         		g.eachCell((int x, int y, Tile t) => {
					if (t != null && t.isHidden) {
						t.destroy();
					}
				});
			}
		}
		gridStack = new FILOStack<Grid>();
	}
	
	/// <summary>
	/// Past defaultReverseCount + 1 grids, the entry First returns is dropped, destroying its
	/// hidden tiles once generation minus their saved positions and birth reaches
	/// defaultReverseCount.
	/// </summary>
	private void saveGridState() {
		gridStack.Push(grid.clone());
		
		if (gridStack.Count > (defaultReverseCount + 1)) {
			Grid g = gridStack.First();
			g.eachCell((int x, int y, Tile t) => {
				if (t != null && t.isHidden && (generation - (t.previousPositions.Count + t.born)) >= defaultReverseCount) {
					t.destroy();
				}
			});
			gridStack.RemoveFirst();
		}
	}
	
	/// <summary>
	/// null redraws without touching generation, false is a forward step that adds one and true is
	/// a rewind step that takes one away. A game-over redraw outside a rewind clears the follow-up
	/// choice and the new-rank flag.
	/// </summary>
	private void actuate(bool? reverse = null) {
		if (mode != (int) Mode.SAGA) {
			lbScore.Score = score;
		}
		scoreManager.updateScore(mode, score);

		actuator.actuate(grid, reverse == null ? false : (bool) reverse);
		
		if (isGameTerminated()) {
			if (reverse == null || (bool) reverse == false) {
				outOfMoveAction = null;
				scoreManager.resetNewRank();
			}
		}
		
		if (reverse != null) {
			if (!(bool) reverse) {
                generation++;
			}
			else {
				generation--;
			}
		}
	}
	
	/// <summary>
	/// Starts at NORMAL; a richer prompt is chosen only in endless with a full revive rewind
	/// available, or in survival with moves left and a positive score. Near best beats near friend,
	/// then tie friend, then tie best; movesAvailable may record NO_MOVE as it checks.
	/// </summary>
	private void setOutOfMoveAction() {
		this.outOfMoveAction = (int) OutOfMoveAction.NORMAL;
		if ((isReversible(defaultReverseCount) && mode == (int) Mode.ENDLESS) || (movesAvailable() && mode == (int) Mode.SURVIVAL && scoreManager.Score > 0)) {
			if (scoreManager.isNearlyReachBestScore()) {
				this.outOfMoveAction = (int) OutOfMoveAction.NEAR_BEST_SCORE;
			}
			else if (scoreManager.isNearlyReachFriendScore()) {
				this.outOfMoveAction = (int) OutOfMoveAction.NEAR_FRIEND_SCORE;
			}
			else if (scoreManager.isTieFriendScore()) {
				this.outOfMoveAction = (int) OutOfMoveAction.TIE_FRIEND_SCORE;
			}
			else if (scoreManager.isTieBestScore()) {
				this.outOfMoveAction = (int) OutOfMoveAction.TIE_BEST_SCORE;
			}
		}
	}
	
	// Update per move
	private void prepareTiles() {
        // Clearing MergedFrom lets each tile merge once per move, and each tile saves its position
        // for undo.
        grid.eachCell((int x, int y, Tile tile) => {
            if (tile != null) {
				tile.MergedFrom = null;
                tile.savePosition();
            }
		});
    }

    // Used in undo
    private void deleteLastSavedPosition() {
        // Reverses prepareTiles after a move that changed nothing, so no empty step enters the
        // history.
        grid.eachCell((int x, int y, Tile tile) => {
            if (tile != null) {
				tile.MergedFrom = tile.firstMergedFrom;
                tile.deleteLastSavedPosition();
            }
		});
    }
	
	/// <summary>
	/// Writes the cell array directly so grid and tile agree on the new cell.
	/// </summary>
	private void moveTile(Tile tile, Position cell) {
        grid.cells[tile.x, tile.y] = null;
        grid.cells[cell.x, cell.y] = tile;
        tile.updatePosition(cell);
    }
	
	/// <summary>
	/// Rejected while over, or while tiles animate if the config requires it. Tiles are visited
	/// from the edge they slide toward, each going to the farthest free cell or merging into the
	/// tile that stops it; a tile made this move cannot merge again, so 2, 2, 4 moving left becomes
	/// 4, 4. A move that changes anything spawns tiles, ticks item and lock turns, saves the grid,
	/// redraws and runs the criteria.
	/// </summary>
	public void move(int direction) {
		if (isGameTerminated() ||
			(CommonConfig.SAFE_MOVEMENT && !(actuator.isAllTilesStable()))) {
			return;
		}
		Singleton<TrackController>.instance.SendEventMove(direction);
		
		Position cell, next;
		Tile tile;

		Position vector = getVector(direction);
		Traversal traversals = buildTraversals(vector);
		
		bool moved = false;

		lastMergeList = new Dictionary<Position, int>();

		HashSet<int> resultTiles = new HashSet<int>();
		
		prepareTiles();
		
		foreach (int x in traversals.x) {
			foreach (int y in traversals.y) {
				cell = new Position(x, y);
				tile = grid.cellContent(cell);
				
				if (tile != null && !tile.IsLock) {
					PositionPair positions = findFarthestPosition(cell, vector);
					Tile nextTile = grid.cellContent(positions.next);
					Tile merged = null;
					
					// Locked tiles neither move nor are merged into; the moving tile must be
					// movable, while a non-movable target can still absorb it.
					if (nextTile != null 
                        && nextTile.value == tile.value 
                        && nextTile.MergedFrom == null 
                        && !nextTile.IsLock
                        && tile.IsMergable
                        && nextTile.IsMergable
                        && tile.IsMovable
                    ) {
						float countdownBonus = 0f;
						int resultValue = tile.value * 2;

                        #region Count Down Adjust
                        // Survival grants time per merge, tripled for a new highest tile, and the
                        // clock is clamped to its starting value.
                        if (mode == (int) Mode.SURVIVAL) {
                          countdownBonus = resultValue * scoreCountdownFactor;
						  if (resultValue > scoreManager.HighestTile) {
						    scoreManager.HighestTile = resultValue;
						    countdownBonus *= highestTileBonusFactor;
						  }
						  countdown += countdownBonus;
						  if (countdown > initialCountdown) {
						    countdown = initialCountdown;
						  }
                        }
                        else{
						  if (resultValue > scoreManager.HighestTile){
						    scoreManager.HighestTile = resultValue;//SAGA and Endless
						  }
                        }
						#endregion
						
						int type = (int) TileType.NORMAL;
						bool isStarTile = false;
						int? age = null;
						
						if (tile.IsStar || nextTile.IsStar) {
							isStarTile = true;
						}
						
						// Stabilized -> newly created tile will also be stabilized
						if (!tile.IsMovable) {
							type = (int) TileType.STABILIZED;
							age = tile.age;
						}
						else if (!nextTile.IsMovable) {
							type = (int) TileType.STABILIZED;
							age = nextTile.age;
						}

						// Both parents stay reachable through MergedFrom and marked for
						// destruction, so the animation and a later rewind can still use them.
						merged = actuator.instantiateTile(positions.next, resultValue, type, isStarTile, age, true, countdownBonus);
						
						merged.MergedFrom = new Tile[] { tile, nextTile };

						resultTiles.Add(merged.value); // Check continuous merge code
						
						// Update the grid
						grid.insertTile(merged);
						grid.removeTile(tile);
						
						// Animation
						nextTile.isToBeDestroy = true;
						tile.isToBeDestroy = true;
						tile.updatePosition(positions.next);
						if (isStarTile) {
							positionStarTile = positions.next;
						}
						
						// Update the score
						score += doubleScoreTurn <= 0 ? merged.value : (2 * merged.value);
						
						lastMergeList.Add(positions.next, merged.value);

						if (positionMergeCount.ContainsKey(positions.next)) {
							positionMergeCount[positions.next]++;
						}
						else {
							positionMergeCount.Add(positions.next, 1);
						}
						
						// The cell flashes while its merge count has not passed its target, e.g.
						// merges 1 to 3 of a 3-merge target.
						if (positionMergeCount.ContainsKey(positions.next) &&
						    positionMergeCountParameter.ContainsKey(positions.next) &&
						    positionMergeCount[positions.next] <= positionMergeCountParameter[positions.next]) {
							actuator.ShowLightBallEffect(positions.next);
						}
						
						if (tileOverlayDictionary.ContainsKey(positions.next)) {
							TileOverlay tileOverlay = tileOverlayDictionary[positions.next];
							if (tileOverlay.type == (int) TileOverlay.Type.MERGE) {
								tileOverlay.decreaseAge();
							}
						}
						
						// Flashes when this merge beats the highest tile last recorded by a
						// highest-tile criterion.
						if (scoreManager.HighestTile > highestTile && isCheckHighestTile && lastMergeList[positions.next] == scoreManager.HighestTile) {
							actuator.ShowLightBallEffect(positions.next);
						}

                        if (isCheckContinuousMerge) {
                            positionContinuousMerge = positions.next;
                        }
					} else {
						if(tile.IsMovable){
							moveTile(tile, positions.farthest);
						}
					}
					
					// Only a change of cell counts as a move; after a merge the source tile's
					// position is set back to its starting cell once that is noted.
					if (!positionsEqual(cell, new Position(tile.x, tile.y))) {
						moved = true;
						
						if (merged != null) {
							tile.updatePosition(cell);
						}
					}
				}
			}
		}

		// Merging moves extend the chain history for CheckContinuousMerge; a move with no merge
		// breaks every chain.
		if (resultTiles.Count > 0) {
			continuousMergeList.Add(resultTiles);
		}
		else {
			continuousMergeList = new List<HashSet<int>>();
		}

		// New tiles come first, so movesAvailable judges the board the player will see.
		if (moved) {
			moveCount++;
			moveCountdown--;

			// A move is successful, add a new tile
			addNewTile();
			
			if (movesAvailable() == false) {
				b_over = true;
			}

			// The move that spends the last double-score turn also clears the highlight.
			doubleScoreTurn = doubleScoreTurn <= 0? 0 : doubleScoreTurn - 1;
			if (doubleScoreTurn == 0) {
				actuator.destroyAllTilesChooseAnimation();
			}
			
			// Lock turns tick down on every tile after each successful move.
			grid.eachCell((int x, int y, Tile t) => {
				if (t != null) {
					t.decrementLockTurn();
					if (!t.IsLock) {
						actuator.removeLockTileAnimation();
					}
				}
			});

			// The history entry is the finished board, new tiles included.
			saveGridState();
			
			actuate(false);

			// Each merged tile ages once, and each neighbouring treasure tile ages once per
			// adjacent merge, so two merges beside one treasure tile take 2 from it.
			foreach (Position position in lastMergeList.Keys) {
				Tile t = grid.cellContent(position);
				t.decreaseAge();
				List<Position> vicinityPositions = GetVicinityPositions(position);
				foreach (Position vicinityPosition in vicinityPositions) {
					Tile vicinityTile = grid.cellContent(vicinityPosition);
					if (vicinityTile != null && vicinityTile.Type == (int) TileType.BLOCK) {
						vicinityTile.playAnimationTreasure();
						vicinityTile.decreaseAge();
						if (vicinityTile.age == 0) {
							actuator.ShowLightBallEffect(vicinityPosition);
							mergeCountInVicinity++;
						}
					}
				}
			}
			
			// Goals met earlier are not rechecked, and all must be met by now for a win. Fail
			// criteria run only if the game is not already over, so a win or a no-move ending
			// takes precedence.
			if (goalCriteriaList != null && goalCriteriaList.Count > 0) {
				bool allPass = true;
				foreach (CriteriaFunction criteriaFunction in goalCriteriaList) {
					if (!completedGoalCriteriaList.Contains(criteriaFunction)) {
						if (!CommonConfig.GOAL_CRITERIA_CALLBACK[criteriaFunction.name](criteriaFunction.parameter)) {
							allPass = false;
						} else {
							completedGoalCriteriaList.Add(criteriaFunction);
						}
					}
				}
				if (allPass) {
					scoreManager.IsWin = true;
					b_over = true;
				}
			}
			
			if (!b_over && failCriteriaList != null && failCriteriaList.Count > 0) {
				foreach (CriteriaFunction criteriaFunction in failCriteriaList) {
					if (CommonConfig.FAIL_CRITERIA_CALLBACK[criteriaFunction.name](criteriaFunction.parameter)) {
						scoreManager.IsWin = false;
						b_over = true;
					}
				}
			}
			
			if (Moved != null) {
				Moved();
			}
		}
		else {
			// An unchanged board plays the error sound and drops the positions saved by
			// prepareTiles.
			actuator.playErrorSound();
			deleteLastSavedPosition();
		}
	}

	/* Direction
     * 0: UP
     * 1: RIGHT
     * 2: DOWN
     * 3: LEFT
     */
	private Position getVector(int direction) {
		// y grows downward, so UP is (0, -1).
		Dictionary<int, Position> map = new Dictionary<int, Position>();
		map[0] = new Position(0, -1);
		map[1] = new Position(1, 0);
		map[2] = new Position(0, 1);
		map[3] = new Position(-1, 0);
		
		return map[direction];
	}
	
	/// <summary>
	/// Lists 0 to size - 1 on both axes, reversed on an axis the vector points along positively, so
	/// tiles nearest the destination edge move first and free space for those behind them.
	/// </summary>
	private Traversal buildTraversals(Position vector) {
		Traversal traversal = new Traversal();
		
		for (int i = 0; i < size; i++) {
			traversal.x.Add(i);
			traversal.y.Add(i);
		}
		
		if (vector.x == 1) {
			traversal.x.Reverse();
		}
		
		if (vector.y == 1) {
			traversal.y.Reverse();
		}
		
		return traversal;
	}
	
	/// <summary>
	/// Steps until leaving the board or reaching an occupied cell; returns the last free cell and
	/// the stopping cell, which may lie off the board.
	/// </summary>
	private PositionPair findFarthestPosition(Position cell, Position vector) {
		Position previous;

		// Progress towards the vector direction until an obstacle is found
		do {
			previous = cell;
			cell = new Position(previous.x + vector.x, previous.y + vector.y);
		} while (grid.withinBounds(cell) && grid.cellAvailable(cell));

		return new PositionPair(previous, cell);
	}
	
	/// <summary>
	/// Records NO_MOVE as the lose reason when the board is full and no pair can merge.
	/// </summary>
	private bool movesAvailable() {
		bool available = grid.cellsAvailable() || tileMatchesAvailable();
		if (!available) {
			loseReason = (int) LoseReason.NO_MOVE;
		}
		return available;
	}
	
	/// <summary>
	/// Looks for equal, unlocked, mergable neighbours where at least one of the pair is movable.
	/// </summary>
	private bool tileMatchesAvailable() {
		Tile tile;
		
		for (int x = 0; x < size; x++) {
			for (int y = 0; y < size; y++) {
				tile = grid.cellContent(new Position(x, y));
				
				if (tile != null && !tile.IsLock) {
					for (int direction = 0; direction < 4; direction++) {
						Position vector = getVector(direction);
						Position cell = new Position(x + vector.x, y + vector.y);
						
						Tile other = grid.cellContent(cell);
						
						if (other != null && !other.IsLock && other.value == tile.value  && other.IsMergable && tile.IsMergable) {
							if (other.IsMovable || tile.IsMovable) {
								return true; // These two tiles can be merged
							}
						}
					}
				}
			}
		}
		
		return false;
	}
	
	private bool positionsEqual(Position first, Position second) {
		return first.x == second.x && first.y == second.y;
	}
}
