/*
 * Handles the visual and audio side of the tile board. It maps grid cells to world positions,
 * spawns tile, overlay, bubble, particle and popup objects, and animates moves, merges and undos
 * with iTween hashtables. Their onstart and oncomplete callbacks switch tiles between unstable and
 * stable, which isAllTilesStable reads. instantiateTile records every spawned value in soundList;
 * the next actuate call turns the largest value into one merge sound, and above a threshold a
 * board shake, then empties the list. Most board-wide work finds tiles by the "Tile" tag, while
 * fly and undo effects are kept by name in effectDictionary so later coroutines can shrink or
 * destroy them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;

public class Actuator : MonoBehaviour
{
    // gridspace is the relative distance between grids
	public static float endlessMoveTime	= .22f;
    public static float survivalMoveTime=.17f;
    public static float gridSpace		= 1.2f;    // distance between grid
	public static float gridScale		= 30f;     // actual grid size
    public static float tileScale       = 0.65f;
    public static float fadeTime		= .1f;     // time for tile animation
    public static float scaleTime		= .3f;     // time for tile animation
    public static float bubbleMove      =1.0f; //bubble show height

    public static float effectMoveTime = 1f; // lightball ,flower effect move speed

    /// <summary>
    /// Slide duration in use, set once in Awake. It also delays the spawn scale-in, the merge sound
    /// and merge particles, so they start as the slide ends.
    /// </summary>
    public static float moveTime;

    /// <summary>
    /// showOutMove compares its argument to these two values with exact equality, so only these
    /// percentages show a character.
    /// </summary>
    public static int outMoveFirst=30;
    public static int outMoveLast=10;

    /// <summary>
    /// With gridSpace 1.2 this is 0.15 units. Each tile of a merging pair stops this far short of
    /// the target cell, on opposite sides.
    /// </summary>
    public static float collideOffset	= gridSpace / 8;	

	/// <summary>
	/// Counter raised by OnCompleteTween and updateScore; this class only increments it and never
	/// resets it.
	/// </summary>
	public static int scoreUpdate =0;

    private GamePlay gamePlay;

    /// <summary>
    /// One entry per instantiateTile call since the last actuate: the merged value, or 0 for a
    /// plain spawn. actuate reads and clears it.
    /// </summary>
    private List<int> soundList;

    /// <summary>
    /// Only the most recent game-over popup is tracked, so destroyPopupGameOver can remove just
    /// that one.
    /// </summary>
    private GameObject popUpOver = null;

    private AudioClip swipe;

    private Sprite gridTileSprite;
    private Sprite lightGrid;

    private UnityEngine.Object gameSound;
    private UnityEngine.Object tilePrefab;
    private UnityEngine.Object bubblePrefab;

    /// <summary>
    /// Character objects shown by showOutMove; the 10 percent path destroys the first so the two
    /// never stay on screen together.
    /// </summary>
    private GameObject outMovefirstObj = null;
    private GameObject outMoveLastObj = null;

    /// <summary>
    /// Effect objects grouped by name ("undo", "fly"). setEffect appends and nothing here removes
    /// entries, so destroyed objects stay in the lists and readers check for null.
    /// </summary>
    private Dictionary<string, List<GameObject>> effectDictionary;
    /// <summary>
    /// Tutorial highlight candidates, filled by setAllTilesChooseAnimation or
    /// setAllEmptyChooseAnimation and emptied by setTutorialPointer on every path.
    /// </summary>
    private List<GameObject> freeTiles;

    private Tile tileExcept;
    private bool isRandomTile = false;
    /// <summary>
    /// "x,y" strings of the tutorial step's optional cells; the entry at the current selection
    /// count is the cell to point at.
    /// </summary>
    private string[] pointToPosition;

    void Awake ()
	{
        // Default to the endless duration, then override for survival; moveTime is static, so
        // every Actuator and every static reader sees the last value set.
        moveTime = endlessMoveTime;
        if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
        {
            moveTime = survivalMoveTime;
        }

        // GameObject.Find returns null when no object is named "GamePlay", and then GetComponent
        // throws. GamePlay must also have this reference before it calls back into actuate.
        gamePlay			= GameObject.Find ("GamePlay").GetComponent<GamePlay> ();
		gamePlay.setActuator (this);

        soundList = new List<int>();

        effectDictionary = new Dictionary<string, List<GameObject>>();

        swipe				= BundleManager.LoadAudioClip("swipe","SFX");
        gameSound           = Resources.Load("Prefabs/GameSound");
        tilePrefab			= Resources.Load("Prefabs/Tile");
        bubblePrefab		= Resources.Load("Prefabs/Bubble");

        gridTileSprite= Resources.Load<Sprite>("Image/Grid/GridTile");

        freeTiles = new List<GameObject>();
    }

	/// <summary>
	/// Builds a size x size checkerboard of background sprites under a new "Grid" parent, cloning
	/// one template object per cell.
	/// </summary>
	public void createGrid ()
    {
        GameObject gridObject         = new GameObject("Grid");
        GameObject gridTileObject = new GameObject("GridTile");

        gridTileObject.transform.localScale = new Vector3(gridScale, gridScale);
        gridTileObject.AddComponent<SpriteRenderer>();

        for (int i = 0; i < GamePlay.size; i++)
        {
            for (int j = 0; j < GamePlay.size; j++)
            {
                // Clones take their scale from the template, gridScale on x and y, and their
                // position from getPosition, so the background lines up with the tiles.
                GameObject tileClone = Instantiate(gridTileObject, getPosition(new Position(i, j)), Quaternion.identity) as GameObject;
                SpriteRenderer spriteRenderer = tileClone.GetComponent<SpriteRenderer>();

                spriteRenderer.sortingLayerName = "Background";

                spriteRenderer.sprite = gridTileSprite;

                // Cells with an even index sum are darker: (0,0) and (1,1) grey, (0,1) and (1,0)
                // white, all at 0.8 alpha.
                if ((i + j) % 2 == 0)
                {
                    spriteRenderer.color = new Color(0.5f, 0.5f, 0.5F,0.8f);
                }
                else
                {
                    spriteRenderer.color = new Color(1f,1f,1f,0.8f);
                }

                tileClone.transform.SetParent(gridObject.transform);
            }
        }
    }
	
    // update tile position
	public void actuate(Grid grid , bool reverse = false) {
        for(int i =0;i<grid.cells.GetLength(0);i++)
        {
            for (int j = 0; j < grid.cells.GetLength(1); j++)
            {
                var tile = grid.cells[i,j];
                if(tile!=null)
                {
                    updateTile(tile, reverse);
                }
            }
        }

        // soundList is empty only when no tile was instantiated since the last actuate; then no
        // sound plays and no shake happens.
        if(soundList.Count>0)
        {
            int soundIndex = 0;
            // When every entry is 0 (spawns only, no merge), index 0 is used.
            if (Mathf.Max(soundList.ToArray()) > 0)
            {
                // Truncated base-2 log of the largest value, e.g. a 2048 merge gives 11 and a 12
                // gives 3 (log2 12 ≈ 3.58). The index selects the clip in SOUND_DICTIONARY.
                soundIndex = (int)Mathf.Log(Mathf.Max(soundList.ToArray()), 2);
            }
            else
            {
                soundIndex = 0;
            }

            GameObject clone = Instantiate(gameSound) as GameObject;
            GameSound cloneGameSound = clone.GetComponent<GameSound>();

            AudioClip mergesound = BundleManager.LoadAudioClip(CommonConfig.SOUND_DICTIONARY[soundIndex],"Voice");
            cloneGameSound.SoundClip = mergesound;
            cloneGameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
            cloneGameSound.SoundDestroy = true;

            // Delay by moveTime so the merge sound lands when the slide finishes, not when the
            // move starts.
            cloneGameSound.SoundDelayed = moveTime;
            cloneGameSound.SoundType = CommonConfig.FX_MODE;
            cloneGameSound.PlayDelayed = true;

            // Cleared here so the next move's sound depends only on tiles created after this
            // point.
            soundList.Clear();

            // Large merges shake the board; the cutoff is compared against the same log2 index,
            // not the raw value.
            if (soundIndex >= CommonConfig.INT_SHAKE)
			{
				Shake();
			}
		}
		
	}

	/// <summary>
	/// Destroys every tagged tile through its own destroy method, then removes overlays directly.
	/// </summary>
	public void restart()
    {
        clearTiles();

        clearOverlayTiles();
    }

    public void playItemSound(string item)
    {
        // Item names missing from the dictionary play nothing.
        if(CommonConfig.ITEM_SOUND_DICTIONARY.ContainsKey(item))
        {
            AudioClip itemsound = BundleManager.LoadAudioClip(CommonConfig.ITEM_SOUND_DICTIONARY[item], "SFX");

            GameObject clone = Instantiate(gameSound) as GameObject;
            GameSound cloneGameSound = clone.GetComponent<GameSound>();
            cloneGameSound.SoundClip = itemsound;
            cloneGameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
            cloneGameSound.SoundDestroy = true;
            
            cloneGameSound.SoundType = CommonConfig.FX_MODE;
            
            cloneGameSound.Play = true;
        }
    }

	public void playErrorSound()
	{
        AudioClip errorSound = BundleManager.LoadAudioClip("Error","SFX");

        GameObject clone = Instantiate(gameSound) as GameObject;
        GameSound cloneGameSound = clone.GetComponent<GameSound>();
        cloneGameSound.SoundClip = errorSound;
        cloneGameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
        cloneGameSound.SoundDestroy = true;
        
        cloneGameSound.SoundType = CommonConfig.FX_MODE;
        
        cloneGameSound.Play = true;
    }

    /// <summary>
    /// Empty tiles appear at full tileScale straight away, with no scale-in tween, sound or
    /// generation stamp, unlike instantiateTile.
    /// </summary>
    public Tile instantiateEmptyTile(Position position)
    {
        GameObject tileClone = Instantiate(tilePrefab, getPosition(position), transform.rotation) as GameObject;

        tileClone.transform.localScale = new Vector3(tileScale, tileScale);

        Tile tileScript = tileClone.GetComponent<Tile>();
        tileScript.InitializeEmptyTile(position);

        return tileScript;
    }

    public Tile instantiateObstacleTile(Position position, int? age = null)
    {
        GameObject tileClone = Instantiate(tilePrefab, getPosition(position), transform.rotation) as GameObject;
        
        tileClone.transform.localScale = new Vector3(tileScale, tileScale);
        
        Tile tileScript = tileClone.GetComponent<Tile>();
        tileScript.InitializeObstacleTile(position , age);
        
        return tileScript;
    }

    public Tile InitializeTreasureTile(Position position, int? age = null)
    {
        GameObject tileClone = Instantiate(tilePrefab, getPosition(position), transform.rotation) as GameObject;

        tileClone.transform.localScale = new Vector3(tileScale, tileScale);

        Tile tileScript = tileClone.GetComponent<Tile>();
        tileScript.InitializeTreasureTile(position, age);

        return tileScript;
    }

    /// <summary>
    /// Creates a numbered tile. It stamps it with the current generation, plays the swipe sound,
    /// and for merges adds particles, a score bubble and a merge-sound entry. Finally it grows the
    /// tile from zero scale after the slide finishes.
    /// </summary>
    public Tile instantiateTile(Position position, int value, int type = 1, bool isStar = false, int? age = null, bool merge = false, float bonus=0.0f)
    {
        // Values above 60000 are forced to 65536, e.g. 61000 becomes 65536, which also triggers
        // the matching achievement below.
        if(value>60000)
        {
            value = 65536;
        }


        // Achievements are reported each time a tile of these exact values is created while the
        // player is signed in; 16384 has no branch.
        if (GameCenterEngine.isPlayerAuthed)
        {
            if (value == 2048)
            {
                Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_SUMMON_GRAPE_ANDROID);
            }
            else if (value == 4096)
            {
                Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_SUMMON_BUDDHA_ANDROID);
            }
            else if (value == 8192)
            {
                Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_SUMMON_FIRE_ANDROID);
            }
            else if (value == 32768)
            {
                Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_SUMMON_RUBY_ANDROID);
            }
            else if (value == 65536)
            {
                Singletone<GooglePlayManager>.instance.reportAchievementById(CommonConfig.ACHIEVEMENT_SUMMON_PIRATE_ANDROID);
            }
        }
        GameObject tileClone = Instantiate(tilePrefab, getPosition(position), transform.rotation) as GameObject;
        // Starts invisible at zero scale; the ScaleTo tween at the end grows it to tileScale.
        tileClone.transform.localScale		= new Vector3(0, 0);

        Tile tileScript				= tileClone.GetComponent<Tile>();
        // The generation stamp lets updateTile tell a tile born this move, treated as a merge
        // result, from an older tile that slides.
        tileScript.InitializeTile (position, value, type, isStar, age, gamePlay.generation);
        
		GameObject swipeSoundObject	= Instantiate(gameSound) as GameObject;
        GameSound swipeSound		=swipeSoundObject.GetComponent<GameSound> ();
        swipeSound.SoundClip         = swipe;
        swipeSound.SoundVolume       = CommonConfig.SOUND_VOLUME;
        swipeSound.SoundDestroy      = true;
        swipeSound.SoundType         = CommonConfig.FX_MODE;
        swipeSound.Play              = true;

        if (merge)
		{
            CreateTileEffectAsync(position, value);

            // Outside survival a bubble is always shown. In survival it shows only with a time
            // bonus of at least 1 or an active double-score turn, since the bonus < 1 test is
            // implied when the first test fails.
            if (GamePlay.mode != CommonConfig.SURVIVAL_MODE || (bonus >= 1f || (bonus < 1f && GamePlay.doubleScoreTurn > 0)))
            {
                GameObject bubbleClone = Instantiate(bubblePrefab, getPosition(position), transform.rotation) as GameObject;
                Bubble bubbleScript = bubbleClone.GetComponent<Bubble>();
                if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
                {
                    if (bonus >= 1f)
                    {
                        // Survival bubbles show seconds gained, e.g. bonus 3 gives "+3s".
                        bubbleScript.setScore = "+" + bonus + "s";
                    }
                    else
                    {
                        // Survival with double score but no time bonus shows no text, only the x2
                        // marker added below.
                        bubbleScript.setScore = string.Empty;
                    }
                }
                else
                {
                    // Double-score turns show twice the tile value, e.g. a 512 merge reads
                    // "+1024".
                    bubbleScript.setScore = "+" + (GamePlay.doubleScoreTurn <= 0 ? value : (2 * value));
                }
                if (GamePlay.doubleScoreTurn > 0)
                {
                    bubbleScript.useX2Item();
                }

                // The bubble drifts bubbleMove cells upward (smaller y is higher after
                // getPosition's flip) over five move durations. It starts fading after three and
                // is fully transparent after four.
                Hashtable bubbleHashTable = iTween.Hash("time", moveTime * 5
                    , "position", getPosition(new Position(tileScript.x, (int)(tileScript.y - bubbleMove)))
                    , "easetype", iTween.EaseType.linear
                    , "oncomplete", "setStable"
                    , "oncompletetarget", bubbleClone);

                iTween.MoveTo(bubbleClone, bubbleHashTable);

                Hashtable fadeHashTable = iTween.Hash("time", moveTime
                    , "delay", moveTime * 3
                    , "alpha", 0);
                iTween.FadeTo(bubbleClone, fadeHashTable);
            }
            // Merged values feed the merge-sound choice in actuate; plain spawns add 0 so they
            // count but never raise the index.
            soundList.Add(value);
		}
		else
		{
            soundList.Add(0);
		}

        // The scale-in waits one moveTime so new tiles pop in after the slide. easeOutBack
        // overshoots slightly, and the start and complete callbacks keep the tile unstable until
        // the pop ends.
        Hashtable scaleHashTable = iTween.Hash("time", scaleTime
            , "delay", moveTime
            , "scale", new Vector3(tileScale,tileScale)
            , "easetype", iTween.EaseType.easeOutBack
            , "onstart", "setUnstable"
            , "onstarttarget", tileClone
            , "oncomplete", "setStable"
            , "oncompletetarget", tileClone);

        iTween.ScaleTo(tileClone, scaleHashTable);

        return tileScript;
    }

    private void CreateTileEffectAsync(Position position, int value)
    {
        int objectIndex = 0;

        // Truncated base-2 log of the value picks the effect prefab, e.g. 1024 loads "level_10".
        objectIndex = (int)Mathf.Log(value ,2);
        
        // The prefab loads asynchronously, so this callback runs later; position and objectIndex
        // are captured by the lambda.
        StartCoroutine(BundleManager.LoadPrefabAsync("level_" + objectIndex, "CommonEffect", (UnityEngine.Object toLoadObject) =>
        {
            GameObject mergeClone = Instantiate(toLoadObject, getPosition(position), transform.rotation) as GameObject;
            ParticleSystem particleSystem = mergeClone.GetComponent<ParticleSystem>();
            
            ParticleSystem[] childParticles = mergeClone.GetComponentsInChildren<ParticleSystem>();
            
            foreach (ParticleSystem childPaticle in childParticles)
            {
                // Child emitters also wait one moveTime so the burst lines up with the end of the
                // slide.
                childPaticle.startDelay = moveTime;
            }

            // Only effects below index 13 are moved to the "Particle" sorting layer; from 13 up
            // the root keeps its prefab layer.
            if (objectIndex < 13)
            {
                particleSystem.renderer.sortingLayerName = "Particle";
            }

            // Requested from inside the callback, so the extra full effect is loaded only after
            // the tile effect has appeared.
            CreateFullParticleAsync(position, objectIndex);

            particleSystem.startDelay = moveTime;
            particleSystem.Play();
        }));
    }

    private void CreateFullParticleAsync(Position position, int index)
    {
        // Extra effects exist only for indices 10 to 13, i.e. values 1024 to 8191 after
        // truncation.
        if(index > 9 && index <= 13)
        {
            Vector3 fullFxPosition = transform.position;
            Quaternion fullFxRotation = transform.rotation;

            // Indices 11 and 13 play at this Actuator's own position; 10 and 12 play over the
            // merged cell.
            switch (index)
            {
                case 11:
                case 13:
                    break;
                default:
                    fullFxPosition = getPosition(position);
                    break;
            }

            StartCoroutine(BundleManager.LoadPrefabAsync("fx_level_" + index, "CommonEffect", (UnityEngine.Object toLoadObject) =>
            {
                GameObject mergeFullClone = Instantiate(toLoadObject, fullFxPosition, fullFxRotation) as GameObject;
                ParticleSystem particleFullSystem = mergeFullClone.GetComponent<ParticleSystem>();

                particleFullSystem.renderer.sortingLayerName = "Particle";
            }));
        }
    }

    /// <summary>
    /// Shakes every tagged tile that has a Shake component in its children; tiles without one are
    /// skipped.
    /// </summary>
    public void Shake()
	{
        GameObject[] tileObjectList = GameObject.FindGameObjectsWithTag("Tile");
		
		foreach (GameObject tileClone in tileObjectList) 
		{
            Tile cloneTileScript	= tileClone.GetComponent<Tile>();
            Shake cloneTileShake	= cloneTileScript.GetComponentInChildren<Shake>();
			
			if (cloneTileShake != null)
			{
				cloneTileShake.setShake(0.5f, moveTime);
			}
		}
	}

	/// <summary>
	/// Animates one tile toward its current cell. Going forward, old tiles slide and merge results
	/// animate their two sources colliding. In reverse, moved tiles slide back and merged tiles
	/// split into their sources.
	/// </summary>
	void updateTile(Tile tile ,bool reverse)
    {
        // The target comes from the tile's current x and y, so game logic must update them before
        // actuate runs.
        Vector3 targetPosition = getPosition(new Position(tile.x, tile.y));

        Hashtable updateHashtable = iTween.Hash("time", moveTime
            , "position", targetPosition
            , "easetype", iTween.EaseType.linear
            , "onstart", "setUnstable"
            , "onstarttarget", tile.gameObject
            , "oncomplete", "setStable"
            , "oncompletetarget", tile.gameObject);

        // Shared quarter-length scale tween; each branch adds its own delay and scale before using
        // it.
        Hashtable scaleHashTable = iTween.Hash("time", moveTime / 4, "easetype", iTween.EaseType.linear);

        if (!reverse)
        {
            // A tile stamped in an earlier generation already existed, so it just slides. A tile
            // born in this generation has its scale-in from instantiateTile instead.
            if (gamePlay.generation > tile.born)
            {
                iTween.MoveTo(tile.gameObject, updateHashtable);
            }
            else
            {
                // if tile merged (not moved) 
                if (tile.MergedFrom != null && tile.MergedFrom.Length == 2)
                {
                    // The two source tiles are hidden when they arrive, leaving the new merged
                    // tile in their place.
                    updateHashtable["oncomplete"] = "hide";

                    // dx and dy become -1, 0 or 1. E.g. sources at (3,1) and (2,1) give dx=1,
                    // dy=0, so the first stops 0.15 right of target and the second 0.15 left.
                    int dx = tile.MergedFrom[0].x - tile.MergedFrom[1].x;
                    int dy = tile.MergedFrom[0].y - tile.MergedFrom[1].y;

                    if (Mathf.Abs(dx) > 0)
                    {
                        dx /= Mathf.Abs(dx);
                    }
                    if (Mathf.Abs(dy) > 0)
                    {
                        dy /= Mathf.Abs(dy);
                    }

                    // The y offset is negated because getPosition flips grid y into world y.
                    updateHashtable["position"] = new Vector3(targetPosition.x + dx * collideOffset, targetPosition.y - dy * collideOffset);
                    updateHashtable["onstarttarget"] = tile.MergedFrom[0].gameObject;
                    updateHashtable["oncompletetarget"] = tile.MergedFrom[0].gameObject;
                    iTween.MoveTo(tile.MergedFrom[0].gameObject, updateHashtable);

                    updateHashtable["position"] = new Vector3(targetPosition.x - dx * collideOffset, targetPosition.y + dy * collideOffset);
                    updateHashtable["onstarttarget"] = tile.MergedFrom[1].gameObject;
                    updateHashtable["oncompletetarget"] = tile.MergedFrom[1].gameObject;
                    iTween.MoveTo(tile.MergedFrom[1].gameObject, updateHashtable);

                    // The squash starts at three quarters of the slide and lasts a quarter, so it
                    // ends exactly as the sources arrive.
                    scaleHashTable.Add("delay", moveTime * 3 / 4);

                    // Horizontal merges halve width and vertical merges halve height. If both
                    // sources share one cell, no scale is set.
                    if (Mathf.Abs(dx) > 0)
                    {
                        scaleHashTable.Add("scale", new Vector3(tileScale / 2, tileScale));
                    }
                    else if (Mathf.Abs(dy) > 0)
                    {
                        scaleHashTable.Add("scale", new Vector3(tileScale, tileScale / 2));
                    }

                    iTween.ScaleTo(tile.MergedFrom[0].gameObject, scaleHashTable);
                    iTween.ScaleTo(tile.MergedFrom[1].gameObject, scaleHashTable);
                }
            }
        }
        else
        {
            // undo operation

            if (tile.previousPosition != null)
            {
                iTween.MoveTo(tile.gameObject, updateHashtable);
            }
            else
            {
                // A tile produced by a merge is undone by sending both sources back to their own
                // cells at full scale, then destroying the merged tile.
                if (tile.MergedFrom != null && tile.MergedFrom.Length == 2)
                {
                    updateHashtable["position"] = getPosition(new Position(tile.MergedFrom[0].x , tile.MergedFrom[0].y ));
                    updateHashtable["onstarttarget"] = tile.MergedFrom[0].gameObject;
                    updateHashtable["oncompletetarget"] = tile.MergedFrom[0].gameObject;
                    iTween.MoveTo(tile.MergedFrom[0].gameObject, updateHashtable);

                    updateHashtable["position"] = getPosition(new Position(tile.MergedFrom[1].x , tile.MergedFrom[1].y));
                    updateHashtable["onstarttarget"] = tile.MergedFrom[1].gameObject;
                    updateHashtable["oncompletetarget"] = tile.MergedFrom[1].gameObject;
                    iTween.MoveTo(tile.MergedFrom[1].gameObject, updateHashtable);

                    scaleHashTable.Add("scale", new Vector3(tileScale, tileScale));

                    iTween.ScaleTo(tile.MergedFrom[0].gameObject, scaleHashTable);
                    iTween.ScaleTo(tile.MergedFrom[1].gameObject, scaleHashTable);

                    tile.destroy();
                }else
                {
                    // A tile with neither a previous position nor a source pair was spawned by the
                    // move being undone, so it is removed.
                    tile.destroy();
                }               
            }
        }
    }

	/// <summary>
	/// This overload adds a delayed glitter effect; the overload taking tileValue does not.
	/// </summary>
	public TileOverlay instantiateTileOverlay (Position position, int type, int lifetime)
	{
        GameObject tileOverlayClone = Instantiate(Resources.Load("Prefabs/TileOverlay"), getPosition(position), transform.rotation) as GameObject;

        TileOverlay tileOverlayScript = tileOverlayClone.GetComponent<TileOverlay>();
		tileOverlayScript.type = type;
		tileOverlayScript.Lifetime = lifetime;

        StartCoroutine(InitGlitterEffect(position, tileOverlayScript));

        return tileOverlayScript;
	}

    public TileOverlay instantiateTileOverlay(Position position, int type, int lifetime , int tileValue)
    {
        GameObject tileOverlayClone = Instantiate(Resources.Load("Prefabs/TileOverlay"), getPosition(position), transform.rotation) as GameObject;

        TileOverlay tileOverlayScript = tileOverlayClone.GetComponent<TileOverlay>();
        tileOverlayScript.type = type;
        tileOverlayScript.Lifetime = lifetime;
        tileOverlayScript.tileValue = tileValue;

        return tileOverlayScript;
    }

    IEnumerator InitGlitterEffect(Position position,TileOverlay tileOverlay)
    {
        // Random 0.5 to 1.5 second delay so overlays created together do not glitter in step.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.5f));

        GameObject effectObject = Instantiate(BundleManager.LoadPrefab("EF_Glitter", "CommonEffect"), getPosition(position), transform.rotation) as GameObject;
        // Parenting to the overlay makes the glitter follow it and go away when the overlay is
        // destroyed.
        effectObject.transform.parent = tileOverlay.transform;
        effectObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    public void instantiatePopupGameOver()
    {
        StartCoroutine(doInstantiatePopupGameOver());
    }

    IEnumerator doInstantiatePopupGameOver()
    {
        // Saga mode waits effectMoveTime (1 second) before showing its popup; other modes wait
        // only until the end of the frame.
        if (GamePlay.mode == CommonConfig.SAGA_MODE)
        {
            yield return new WaitForSeconds(effectMoveTime);

            popUpOver = Instantiate(BundleManager.LoadPrefab("Popup_GameOver_Saga_Prefab", "CommonPopup"), transform.position, transform.rotation) as GameObject;
        }
        else
        {
            yield return new WaitForEndOfFrame();

            popUpOver = Instantiate(BundleManager.LoadPrefab("Popup_GameOver_Prefab", "CommonPopup"), transform.position, transform.rotation) as GameObject;
        }
    }
	public void destroyPopupGameOver()
	{
		if (popUpOver != null)
		{
			Destroy(popUpOver);
		}
	}

    /// <summary>
    /// Plays the level-up voice, fills the level-up popup from levelReward, sends tracking events
    /// when the player's level is known, and returns the popup.
    /// </summary>
    public GameObject instantiatePopupLevelUp(LevelReward levelReward)
    {
        AudioClip levelUpSound = BundleManager.LoadAudioClip("levelup", "Voice");

        GameObject clone = Instantiate(Resources.Load("Prefabs/GameSound")) as GameObject;
        GameSound cloneGameSound = clone.GetComponent<GameSound>();
        cloneGameSound.SoundClip = levelUpSound;
        cloneGameSound.SoundVolume = CommonConfig.SOUND_VOLUME;
        cloneGameSound.SoundDestroy = true;
        cloneGameSound.SoundType = CommonConfig.FX_MODE;
        cloneGameSound.Play = true;

        GameObject popUpMessageBox = Instantiate(BundleManager.LoadPrefab("Popup_LevelUp_Prefab", "CommonPopup")) as GameObject;
		
		ContainerLevelUpEvents containerLevelUpEvents = popUpMessageBox.GetComponentInChildren<ContainerLevelUpEvents>();
		
		containerLevelUpEvents.setLevel(levelReward.title);

        int rewardAmount = 0;

        // A positive bonus is shown through PlayerEngine.convertLevelBonus with a percent sign;
        // zero or negative shows "0%".
        if (levelReward.bonus > 0)
        {
            containerLevelUpEvents.setLevelBonus(PlayerEngine.convertLevelBonus(levelReward.bonus) + "%");
        }
        else
        {
            containerLevelUpEvents.setLevelBonus("0%");
        }

        if (levelReward.attachment != null && levelReward.attachment.Count > 0)
        {
            // Only the first attachment counts and it is cast to ItemReward; its amount is also
            // used as the gem reward in the event below.
            ItemReward rewardItem = (ItemReward)levelReward.attachment[0];
            containerLevelUpEvents.setGemBonus("+" + rewardItem.amount);
            rewardAmount = rewardItem.amount;
        }
        else
        {
			containerLevelUpEvents.setGemBonus("+0");
		}

		// Tracking is skipped entirely when LevelInfo lacks "level".
		if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
		{
			Singleton<TrackController>.instance.RegisterLevel(Singleton<PlayerInfo>.instance.LevelInfo["level"]);
			// stage is 1-based, hence the -1 index into stageList; with no stage the friend count
			// sent is 0.
			Singleton<TrackController>.instance.sendEvent("Level up", "Level", Singleton<PlayerInfo>.instance.LevelInfo["level"].ToString(), "Friends", StageEngine.stage.HasValue ? StageEngine.stageList[StageEngine.stage.Value - 1].friends.Count : 0);
			Singleton<TrackController>.instance.sendEvent("Level up", "Level", Singleton<PlayerInfo>.instance.LevelInfo["level"].ToString(), "Highest stage", StageEngine.currentStage);

			// levelUpName uses the previous level, e.g. level 5 gives "LEVEL_4_TO_" plus the
			// title. The hearts reward is the refill to 5, e.g. 2 hearts gives 3 and 5 or more
			// gives 0.
			DeltaDNA.EventBuilder builder = new DeltaDNA.EventBuilder()
				.AddParam("clientVersion", CommonConfig.APP_VERSION_ANDROID)
				.AddParam("userLevel", Singleton<PlayerInfo>.instance.LevelInfo["level"])
                .AddParam("missionName",StageEngine.stage.ToString())
				.AddParam("levelUpName","LEVEL_" + (Singleton<PlayerInfo>.instance.LevelInfo["level"]-1) + "_TO_" + levelReward.title)
				
				.AddParam("reward", new DeltaDNA.EventBuilder()
					.AddParam("rewardProducts", new DeltaDNA.ProductBuilder()
						.AddVirtualCurrency("GEMS","PREMIUM_GRIND", rewardAmount)
						.AddItem("HEARTS","HEARTS",Singleton<HeartEngine>.instance.HeartCount < 5 ? 5 - Singleton<HeartEngine>.instance.HeartCount : 0))
					.AddParam("rewardName","GEMS"))
				.AddParam("goldBalance",Singleton<PlayerInfo>.instance.PlayerItem["gem"])
				.AddParam("livesBalance",Singleton<HeartEngine>.instance.HeartCount);
			
			Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("levelUp",builder);
		}
		return popUpMessageBox;
    }

    /// <summary>
    /// Hidden tiles are ignored; with no tagged tiles at all, the board counts as stable.
    /// </summary>
    public bool isAllTilesStable()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");

        foreach (GameObject toAction in objectList)
        {
            Tile toActionTileScript = toAction.GetComponent<Tile>();

            if (!toActionTileScript.isHidden && !toActionTileScript.isStable)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Hidden tiles are left unchanged; every visible tile gets the same animate and
    /// text-visibility flags.
    /// </summary>
    public void setAllTilesAnimation(bool animate, bool setTextVisibility = false)
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");

        foreach (GameObject toAction in objectList)
        {
            Tile toActionTileScript = toAction.GetComponent<Tile>();

            if (!toActionTileScript.isHidden)
            {
                toActionTileScript.setAnimate(animate, setTextVisibility);
            }
        }
    }

    public void setAllTilesNotToBeDestroy()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");

		foreach (GameObject toAction in objectList)
        {
            Tile toActionTileScript = toAction.GetComponent<Tile>();

            if (!toActionTileScript.isHidden)
            {
                toActionTileScript.isToBeDestroy = false;
            }
        }
    }

    /// <summary>
    /// Highlights the collected freeTiles. During an unfinished item tutorial step it adds a hand
    /// pointer on one chosen tile; otherwise it marks every candidate. It always empties freeTiles
    /// afterwards.
    /// </summary>
    private void setTutorialPointer()
    {
        // A stage's tutorial counts as unfinished while its PlayerPrefs key reads 0, which is also
        // the value when the key was never saved.
        if(StageEngine.stage != null && 
            CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int)StageEngine.stage) && 
            CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage].ContainsKey(CommonConfig.TUTORIAL_STEP) &&
            !string.IsNullOrEmpty(CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].keystep) &&
            PlayerPrefs.GetInt("Tutorial_Stage_" + StageEngine.stage) == 0)
        {
            if (CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].keystep.Equals("smash") ||
                CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].keystep.Equals("fix"))
            {
                // Smash and fix steps start with a fresh selection list, so selection counts below
                // begin at zero.
                gamePlay.selectedTileList = new List<Tile>();
            }
        }

        if (!gamePlay.IsSelectedTileConditionMet && StageEngine.stage != null && PlayerPrefs.GetInt("Tutorial_Stage_" + StageEngine.stage) == 0 && CommonConfig.TUTORIAL_STAGE_INFO.ContainsKey((int)StageEngine.stage) && CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage].ContainsKey(CommonConfig.TUTORIAL_STEP) && CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].type.Equals("item"))
        {
            // Integer Random.Range excludes the upper bound, so rand picks one index from 0 to
            // Count-1; with no candidates the loop does nothing.
            int rand = UnityEngine.Random.Range(0, freeTiles.Count);
            int count = 0;

            isRandomTile = false;

            foreach (GameObject toSetActionObject in freeTiles)
            {
                Tile toActionTileScript = toSetActionObject.GetComponent<Tile>();

                if (!CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage].ContainsKey(CommonConfig.TUTORIAL_STEP) || CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].optional == null)
                {
                    // Without scripted cells, the pointer goes on the candidate whose position in
                    // the list equals rand.
                    isRandomTile = count == rand;
                }
                else
                {
                    if (gamePlay.selectedTileList.Count < CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].optional.Length)
                    {
                        pointToPosition = CommonConfig.TUTORIAL_STAGE_INFO[(int)StageEngine.stage][CommonConfig.TUTORIAL_STEP].optional;

                        // With scripted cells, the entry for the current selection count is
                        // matched against "x,y", e.g. after one selection the second entry "2,3"
                        // marks the tile at x=2, y=3.
                        isRandomTile = pointToPosition[gamePlay.selectedTileList.Count].Equals(toActionTileScript.x + "," + toActionTileScript.y);
                    }
                }

                if (isRandomTile)
                {
                    GameObject clone = Instantiate(BundleManager.LoadPrefab("Fx_noswap_prefab", "CommonEffect"), getPosition(new Position(toActionTileScript.x, toActionTileScript.y)), transform.rotation) as GameObject;
                    clone.tag = "ChooseAnimation";
                    // The hand sits 0.5 units up and right of the cell and is parented to the
                    // highlight, so destroying the highlight also removes the hand.
                    Vector3 pointPosition = new Vector3(clone.transform.position.x + 0.5f, clone.transform.position.y + 0.5f);
                    GameObject pointer = Instantiate(BundleManager.LoadPrefab("Hand_Pointer_Prefab", "CommonBase/Tutorial"), pointPosition, transform.rotation) as GameObject;
                    pointer.transform.parent = clone.transform;
                    pointer.transform.localScale = new Vector3(0.5f, 0.5f, 0f);
                    HandPointer pointerScript = pointer.GetComponentInChildren<HandPointer>();
                    pointerScript.Play();
                }
                count++;
            }
            freeTiles.Clear();
        }
        else
        {
            foreach (GameObject toSetActionObject in freeTiles)
            {
                Tile toActionTileScript = toSetActionObject.GetComponent<Tile>();

                Vector3 position = getPosition(new Position(toActionTileScript.x, toActionTileScript.y));
                
                GameObject clone = Instantiate(BundleManager.LoadPrefab("Fx_noswap_prefab", "CommonEffect"), position, transform.rotation) as GameObject;
                clone.tag = "ChooseAnimation";
            }

            freeTiles.Clear();
        }
    }

    /// <summary>
    /// Darkens the board and collects visible normal tiles not already selected as candidates for
    /// setTutorialPointer.
    /// </summary>
    public void setAllTilesChooseAnimation()
    {
        Instantiate(BundleManager.LoadPrefab("BlackBG_Prefab", "CommonBase/Overlay"), transform.position, transform.rotation);

        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");
		
		foreach (GameObject toTargetObject in objectList)
        {
            Tile toTargetTileScript = toTargetObject.GetComponent<Tile>();

            if (!toTargetTileScript.isHidden && toTargetTileScript.IsNormal && !gamePlay.selectedTileList.Contains(toTargetTileScript))
            {
                freeTiles.Add(toTargetObject);
            }
        }

        setTutorialPointer();
    }

    public void showBackBg()
    {
        Instantiate(BundleManager.LoadPrefab("BlackBG_Prefab", "CommonBase/Overlay"), transform.position, transform.rotation);
    }

    /// <summary>
    /// Empty tiles are collected without checking isHidden, unlike setAllTilesChooseAnimation.
    /// </summary>
    public void setAllEmptyChooseAnimation()
    {
        Instantiate(BundleManager.LoadPrefab("BlackBG_Prefab", "CommonBase/Overlay"), transform.position, transform.rotation);
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");

        foreach (GameObject toTargetObject in objectList)
        {
            Tile toAction = toTargetObject.GetComponent<Tile>();

            if (toAction.Type == (int)Tile.TileType.EMPTY)
            {
                freeTiles.Add(toTargetObject);
            }
        }

        setTutorialPointer();
    }

    /// <summary>
    /// Highlights and their child pointers are destroyed at once; overlays tagged "GamePlayBlackBG"
    /// fade out through BlackBG instead.
    /// </summary>
    public void destroyAllTilesChooseAnimation()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("GamePlayBlackBG");
        GameObject[] chooseObjectList = GameObject.FindGameObjectsWithTag("ChooseAnimation");

        foreach (GameObject chooseObject in chooseObjectList)
        {
            Destroy(chooseObject);
        }
        
        foreach (GameObject blackBgObject in objectList)
        {
            blackBgObject.GetComponentInChildren<BlackBG>().fadeOut(false);
        }
    }

    public void destroyAllHiddenTiles()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");

        foreach (GameObject toAction in objectList)
        {
            Tile toActionTileScript = toAction.GetComponent<Tile>();

            if (toActionTileScript.isHidden)
            {
                toActionTileScript.destroy();
            }
        }
    }

    public void destroyAllEmptyTiles()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");

        foreach (GameObject toAction in objectList)
        {
            Tile toActionTileScript = toAction.GetComponent<Tile>();

            if (toActionTileScript.Type == (int)Tile.TileType.EMPTY)
            {
                toActionTileScript.destroy();
            }
        }
    }

    /// <summary>
    /// As a side effect it stores the value of the last star tile scanned in
    /// GamePlay.starTileValue. The early return on a match stops the scan, so later star tiles are
    /// not recorded.
    /// </summary>
    public bool isStarTileValueExist(int value)
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");
		
		foreach (GameObject toFind in objectList) 
		{
            Tile toFindScript = toFind.GetComponent<Tile>();
			if (toFindScript.IsStar)
			{
				GamePlay.starTileValue = toFindScript.value;
			}
			
			if (toFindScript.IsStar && toFindScript.value == value)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts only tiles with IsValidTile; a null value counts them all, otherwise only tiles of
	/// that exact value.
	/// </summary>
	public int countTiles(int? value = null)
    {
		int count = 0;
        GameObject[] tilesGameObject = GameObject.FindGameObjectsWithTag("Tile");

		foreach (GameObject toCheckTile in tilesGameObject) 
		{
            Tile toCheckTileScript = toCheckTile.GetComponent<Tile>();

			if (toCheckTileScript.IsValidTile)
			{
				if (value == null || toCheckTileScript.value == value)
				{
					count += 1;
				}
			}
		}

		return count;
	}
	
	/* Private */
	private Position normalizePosition (Position position)
    {
		return new Position (position.x + 1, position.y + 1);
	}

	private void clearTiles ()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("Tile");
		
		foreach (GameObject toTarget in objectList) 
		{
			Tile removeTile		= toTarget.GetComponent<Tile>();
            removeTile.destroy();
        }
    }
	
	private void clearOverlayTiles ()
    {
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("TileOverlay");
		
		foreach (GameObject toTarget in objectList) 
		{
            Destroy(toTarget);
        }
    }

    /// <summary>
    /// Centers the board on the origin with y pointing down. With size 4, cell (0,0) maps to (-1.8,
    /// 1.8) and (3,3) to (1.8, -1.8).
    /// </summary>
    private Vector3 getPosition(Position position)
    {
        return new Vector3((position.x + .5f - GamePlay.size / 2f) * gridSpace, -(position.y + .5f - GamePlay.size / 2f) * gridSpace);
    }

    /// <summary>
    /// Creates the list for a new name on first use, then appends; later effects under the same
    /// name accumulate.
    /// </summary>
    private void setEffect(string name, GameObject effectObject)
    {
        if (!effectDictionary.ContainsKey(name))
        {
            effectDictionary.Add(name, new List<GameObject>());
        }

        effectDictionary[name].Add(effectObject);
    }

    public void lockTileAnimation(Tile tile)
    {
        Instantiate(BundleManager.LoadPrefab("fx_lock_prefab","CommonEffect"), getPosition(new Position(tile.x, tile.y)), transform.rotation);
    }

    /// <summary>
    /// Plays the lock disappear animation on every lock effect, then destroys them all one second
    /// later.
    /// </summary>
    public void removeLockTileAnimation()
	{
		GameObject[] objectList = GameObject.FindGameObjectsWithTag("LockEffect");
		
		foreach (GameObject toTarget in objectList)
        {
            Animator toAction	= toTarget.GetComponentInChildren<Animator>();
            toAction.Play(Animator.StringToHash("lock_disappear"));
        }

        StartCoroutine(destroyLockTileAnimation());
    }

    IEnumerator destroyLockTileAnimation()
    {
        yield return new WaitForSeconds(1f);
        GameObject[] objectList = GameObject.FindGameObjectsWithTag("LockEffect");

        foreach (GameObject toTarget in objectList)
        {
            Destroy(toTarget);
        }
    }

    public void swapTileAnimation(Tile tile)
    {
        GameObject clone = Instantiate(BundleManager.LoadPrefab("Fx_swap_prefab", "CommonEffect"), getPosition(new Position(tile.x, tile.y)), transform.rotation) as GameObject;
        clone.tag = "ChooseAnimation";
    }

    /// <summary>
    /// Shrinks the tile over one second and then calls its destroy method. isToBeDestroy is set
    /// right away so the tile is marked while still visible.
    /// </summary>
    public void removeTile(Tile tile)
    {
        GameObject fadeEffect = Instantiate(BundleManager.LoadPrefab("CFXM2_GroundRockHit", "CommonEffect"), getPosition(new Position(tile.x, tile.y)), transform.rotation) as GameObject;
        setParticleSortingLayer(fadeEffect);
        iTween.ScaleTo(tile.gameObject, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 0.01f), "time", 1f, "oncomplete", "destroy"));
        tile.isToBeDestroy = true;
    }

    public void undoAnimation()
    {
        StartCoroutine(playUndoAnimation());
    }

    /// <summary>
    /// The overlay's tag is cleared so destroyAllTilesChooseAnimation will not fade it. It is
    /// parented to the undo effect and destroyed with it.
    /// </summary>
    IEnumerator playUndoAnimation()
    {
        GameObject bgObject = Instantiate(BundleManager.LoadPrefab("BlackBG_Prefab", "CommonBase/Overlay"), transform.position, transform.rotation) as GameObject;
        //black bg hack

        bgObject.tag = string.Empty;
        //black bg hack end
        yield return new WaitForSeconds(0.5f);
        GameObject undoEffectObject = Instantiate(BundleManager.LoadPrefab("Fx_undo_prefab", "CommonEffect"), transform.position, transform.rotation) as GameObject;
        bgObject.transform.parent = undoEffectObject.transform;

        setEffect("undo", undoEffectObject);

        StartCoroutine(stopUndoAnimation());
    }

    /// <summary>
    /// After 2.5 seconds every recorded undo effect is destroyed, including those from earlier
    /// undos that are already gone.
    /// </summary>
    IEnumerator stopUndoAnimation()
	{
        yield return new WaitForSeconds(2.5f);

        foreach (GameObject undoEffect in effectDictionary["undo"])
        {
            Destroy(undoEffect);
        }
    }

    /// <summary>
    /// The wing effect is parented to the tile so it follows the tile's moves.
    /// </summary>
    public void flyTileAnimation(Tile tile)
    {
        GameObject clone = Instantiate(BundleManager.LoadPrefab("fx_wing_prefab", "CommonEffect"), getPosition(new Position(tile.x, tile.y)), transform.rotation) as GameObject;
        setEffect("fly", clone);
        clone.transform.parent = tile.transform;

        StartCoroutine(createFlyAnimation());
    }

    /// <summary>
    /// Pulses each fly effect in turn: grow toward 0.7, then 0.2 seconds later start shrinking
    /// toward 0.5. The array snapshot keeps the loop valid if the list grows during the waits.
    /// </summary>
    IEnumerator createFlyAnimation()
    {
        foreach (GameObject flyObject in effectDictionary["fly"].ToArray())
        {
            if (flyObject != null)
            {
                iTween.ScaleTo(flyObject.gameObject, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "time", 0.5f));
                yield return new WaitForSeconds(0.2f);
                iTween.ScaleTo(flyObject.gameObject, iTween.Hash("scale", new Vector3(0.5f, 0.5f, 0.5f), "time", 0.5f));
            }
            else
            {
                yield return null;
            }
        }
    }

    public void destroyFlyAnimation()
    {
        StartCoroutine(scaleFlyAnimation());
    }

    /// <summary>
    /// Shrinks and destroys fly effects one after another, two seconds each, so three effects take
    /// about six seconds after the initial 0.2 second wait.
    /// </summary>
    IEnumerator scaleFlyAnimation()
    {
        yield return new WaitForSeconds(.2f);

        if (effectDictionary.ContainsKey("fly"))
        {
            foreach (GameObject flyObject in effectDictionary["fly"].ToArray())
            {
                if (flyObject != null)
                {
                    iTween.ScaleTo(flyObject.gameObject, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 0.01f), "time", 2f));
                    yield return new WaitForSeconds(2f);
                    Destroy(flyObject);

                }
                else
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Covers the root and all children, so every emitter in the effect draws on the "Particle"
    /// layer.
    /// </summary>
    public static void setParticleSortingLayer(GameObject particleObject)
    {
        ParticleSystemRenderer[] ParticleSystemRenderers = particleObject.GetComponentsInChildren<ParticleSystemRenderer>();

        foreach (ParticleSystemRenderer render in ParticleSystemRenderers)
        {
            render.sortingLayerName = "Particle";
        }
    }

    /// <summary>
    /// At 30 percent the first character appears; at 10 percent it is replaced by the second.
    /// Survival places them at a fixed world position, other modes use the prefab's own placement.
    /// </summary>
    public void showOutMove(int percent)
    {
        if (percent == outMoveFirst)
        {
            if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
            {
                outMovefirstObj = Instantiate(BundleManager.LoadPrefab("Character_outmove10_new", "CommonBase/Characters"), new Vector3(-0.324f, 99.364f, -2.1f), transform.rotation) as GameObject;
            }
            else
            {
                outMovefirstObj = Instantiate(BundleManager.LoadPrefab("Character_outmove10_new", "CommonBase/Characters")) as GameObject;
            }
            StartCoroutine(distroyOutMoveFirst());
        }
        else if (percent == outMoveLast)
        {

            if (outMovefirstObj != null)
            {
                Destroy(outMovefirstObj);
            }

            if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
            {
                outMoveLastObj = Instantiate(BundleManager.LoadPrefab("Character_outmove5_new", "CommonBase/Characters"), new Vector3(-0.324f, 99.364f, -2.1f), transform.rotation) as GameObject;
            }
            else
            {
                outMoveLastObj = Instantiate(BundleManager.LoadPrefab("Character_outmove5_new", "CommonBase/Characters")) as GameObject;
            }

            StartCoroutine(distroyOutMoveLast());
        }
    }

    /// <summary>
    /// Removes the character after five seconds unless it was already destroyed; Unity's null check
    /// covers destroyed objects.
    /// </summary>
    IEnumerator distroyOutMoveLast()
    {
        yield return new WaitForSeconds(5f);
        if (outMoveLastObj != null)
        {
            Destroy(outMoveLastObj);
        }
    }

    IEnumerator distroyOutMoveFirst()
    {
        yield return new WaitForSeconds(5f);
        if (outMovefirstObj != null)
        {
            Destroy(outMovefirstObj);
        }
    }

    //for count effect
    public void ShowLightBallEffect(Position position)
    {
        StartCoroutine(BundleManager.LoadPrefabAsync("CFXM3_LightBall_A", "CommonEffect", (UnityEngine.Object toLoadObject) =>
        {
            doShowLightBall(toLoadObject, position);
        }));
    }

    /// <summary>
    /// Spawns the light ball at the cell position divided by size*1.25, e.g. size 4 maps (-1.8,
    /// 1.8) to (-0.36, 0.36). It then flies the ball to the goal panel, where OnCompleteTween runs
    /// on this object.
    /// </summary>
    private void doShowLightBall(UnityEngine.Object toLoadObject , Position position)
    {
        Vector3 targetPosition = getPosition(new Position(position.x, position.y));
        targetPosition.z = -0.1f;
        targetPosition.x = targetPosition.x / (GamePlay.size * 1.25f);
        targetPosition.y = targetPosition.y / (GamePlay.size * 1.25f);
        GameObject lightObject = Instantiate(toLoadObject, targetPosition, transform.rotation) as GameObject;

        ParticleSystem lightParticle = lightObject.GetComponent<ParticleSystem>();
        lightParticle.renderer.sortingLayerName = "Particle";

        setParticleSortingLayer(lightObject);

        GoalPanelEvents goalPanelEvents = GameObject.Find("Bar").GetComponentInChildren<GoalPanelEvents>();
        Vector3 destPosition = goalPanelEvents.getPosition();
        
        Hashtable lightObjectHash = new Hashtable();
        lightObjectHash.Add("x" ,destPosition.x);
        lightObjectHash.Add("y", destPosition.y);
        lightObjectHash.Add("time", effectMoveTime);
        lightObjectHash.Add("easetype", "easeInCubic");
        lightObjectHash.Add("oncomplete","OnCompleteTween");
        lightObjectHash.Add("oncompleteparams", lightObject);
        lightObjectHash.Add("oncompletetarget", this.gameObject);
        iTween.MoveTo(lightObject, lightObjectHash);


    }

    /// <summary>
    /// Replaces the arrived light ball with a hit effect at the goal panel and bumps scoreUpdate
    /// once per ball.
    /// </summary>
    void OnCompleteTween(GameObject lightObject)
    {
        Destroy(lightObject);

        GoalPanelEvents goalPanelEvents = GameObject.Find("Bar").GetComponentInChildren<GoalPanelEvents>();
        Vector3 destPosition = goalPanelEvents.getPosition();

        GameObject scoreObject = Instantiate(BundleManager.LoadPrefab("CFXM3_Hit_Light_B_Air", "CommonEffect"), destPosition, transform.rotation) as GameObject;

        ParticleSystem scoreParticle = scoreObject.GetComponent<ParticleSystem>();
        scoreParticle.renderer.sortingLayerName = "Particle";
        setParticleSortingLayer(scoreObject);
        scoreUpdate += 1;
    }

	/// <summary>
	/// Bumps the same counter as a finished light ball, without any effect.
	/// </summary>
	public void updateScore()
	{
		scoreUpdate += 1;
	}
}
