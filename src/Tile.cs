/*
 * Holds one board cell: its grid position, value, type flags, optional countdown age, lock turns
 * and a stack of earlier positions for undo. The Type setter derives isMergable and isMovable and
 * adds a cage to unmovable tiles. The Initialize methods build a child container holding a
 * character, block or treasure prefab. decreaseAge feeds setSprite, which waits out the move
 * animation; it removes an expired obstacle and turns an expired unmergeable or unmovable tile
 * back into a normal one. setStable reports finished movement to GamePlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

// The data for the tile
public class Tile : MonoBehaviour {

	public int x;
	public int y;
	public int value;
	public int born;

	//1: Normal, 2: Star, 3: Obstacle, 4: Unmergeable, 5: Unmovable
	private int type;
	public int Type {
		get {
			return type;
		}
		// Only NORMAL sets the flags back to true; the other cases only clear them. Assigning
		// NORMAL is therefore what frees a tile once its age runs out, and STAR or EMPTY leave the
		// flags as they were.
		set {
			type = value;
			switch (value){
			case (int)TileType.NORMAL:
				isMergable = true; isMovable = true; 
				break;
			case (int)TileType.OBSTACLE: 
				isMergable = false; isMovable = false; 
				break;
			case (int)TileType.UNMERGEABLE: 
				isMergable = false; 
				break;
			case (int)TileType.UNMOVABLE: 
				isMovable = false; 
				// The cage animation uses the current age, so age must be set before Type.
				SetCage(this.transform);
				break;
			default:
				// no Change value
				break;
			}
		}
	}

	/// <summary>
	/// A null age means the tile has no countdown.
	/// </summary>
	public int? age;

	public enum TileType{
		NORMAL = 1, 
		STAR = 2, 
		OBSTACLE = 3, 
		UNMERGEABLE = 4, 
		UNMOVABLE = 5, 
		UNMERGEABLE_STAR = 6, 
		UNMOVABLE_STAR = 7, 
		EMPTY = 100
	}

	public Position previousPosition;
	/// <summary>
	/// Undo stack filled by savePosition and popped by deleteLastSavedPosition.
	/// </summary>
	public Stack<Position> previousPositions;

	private Tile[] mergedFrom;
    public Tile[] firstMergedFrom;

	public bool isStable;
	public bool isHidden;
	public bool isToBeDestroy;

	private bool isMergable = true;
	private bool isMovable = true;
	private bool isStar;
	private bool isTreasure;

	private int lockTurn;

	private GamePlay gamePlay;

	private GameObject block;
	private GameObject container;

	/// <summary>
	/// Static map from star type codes to their base type: 2 to 1, 6 to 4, and 7 to 5. It is filled
	/// in the first Awake that finds it empty and is shared by all tiles.
	/// </summary>
	public static Dictionary <int, int >StarType = new Dictionary<int, int>();
	void Awake(){
        GameObject gObj = GameObject.Find("GamePlay");
        if(gObj != null)
		    gamePlay = gObj.GetComponent<GamePlay>();

        if (StarType.Count == 0) {
            StarType.Add(2, 1);
            StarType.Add(6, 4);
            StarType.Add(7, 5);
        }
	}

    public Tile[] MergedFrom {
        get
        {
            return mergedFrom;
        }
        set
        {
            mergedFrom = value;
            // Follows each assignment until it holds a non-empty array, then keeps that one until
            // the position-based InitializeTile resets it to null.
            if (firstMergedFrom == null || firstMergedFrom.Length == 0) {
                firstMergedFrom = value;
            }
        }
    }
	public TextMesh[] numberTextList;
    public bool IsNormal{
        get {
			// A star tile stored with type NORMAL is still not counted as normal.
			return type == (int)Tile.TileType.NORMAL && IsStar != true;
        }
    }
	public bool IsStar{
		get{ 
			return isStar;
		}
	}
	public bool IsLock{
		get {
            // Locked while lock turns remain, or when both flags are cleared, as on an obstacle.
            return lockTurn > 0 || (isMovable == false && isMergable == false);
		}
	}
	public bool IsMovable{
		get {
			return isMovable;
		}
	}
	public bool IsMergable{
		get {
			return isMergable;
		}
	}

	public bool IsValidTile{
		get {
            return this.Type != (int)Tile.TileType.OBSTACLE && this.Type != (int)Tile.TileType.EMPTY && isHidden == false && isToBeDestroy == false;
		}
	}

	void Update()
	{
		// Test mode shows the type name and any age on the status text.
		if(Config.TEST_MODE){
			statusText.text = System.Enum.GetName(typeof(TileType), this.Type); 
			if(age != null) statusText.text += " " + age; 
		}
	}
	public TextMesh statusText;

    /// <summary>
    /// Shared no-op callback for the background preload of the next character.
    /// </summary>
    static BundleManager.AssetCallback cb;
    
 	// Initialize tile with value
	public void InitializeTile(Position position, int value, int type, bool isStar, int? age , int born)
	{
		this.x = position.x;
		this.y = position.y;
		this.born = born;
        firstMergedFrom = null;
		this.previousPositions = new Stack<Position>();
		// The shorter overload marks the tile as not shared.
		InitializeTile (value, type, isStar, age, false);
	}

	// Initialize tile with value
	public void InitializeTile(int value, int type, bool isStar, int? age, bool isShare)
	{
		this.value = value;
		this.isStar = isStar;
        // A star code sets isStar and is replaced by its base type; for example, type 6 becomes a
        // star with type 4 (UNMERGEABLE).
        if (StarType.ContainsKey(type))
        {
            this.isStar = true;
            type = StarType[type];
        }

		// The character index is log2(value) minus one, so value 2 picks entry 0 and value 8 picks
		// entry 2.
		int index = (int)Mathf.Log(this.value,2) - 1;

		container = new GameObject("container");
		GameObject character = Instantiate(BundleManager.LoadPrefab(CommonConfig.CHARACTER_DICTIONARY[index], "CommonBase/Characters")) as GameObject;

		this.age = age;
		// Set after age so that SetCage plays the cage clip for the new age.
		Type = type;

		// Shared tiles move the container, the character and all of its children, inactive ones
		// included, to the Share layer.
		if (isShare) {
			container.layer = LayerMask.NameToLayer("Share");
			character.layer = LayerMask.NameToLayer("Share");

			Transform[] children = character.GetComponentsInChildren<Transform> (true);
			foreach (Transform child in children) {
				child.gameObject.layer = LayerMask.NameToLayer("Share");
			}
		}

		int i = 0;
		foreach (TextMesh numberText in this.numberTextList) {
            // Values above 10000 drop their last three digits, so 16384 shows 16k; 10000 itself
            // shows in full.
            if (this.value > 10000)
            {
                numberText.text = this.value.ToString().Substring(0, this.value.ToString().Length - 3) + "k";
            }
            else
            {
                numberText.text = this.value.ToString();
            }
			// Each following text mesh gets a higher sorting order.
			numberText.renderer.sortingOrder = i++;
		}

		character.transform.parent = container.transform;
		container.transform.parent = this.transform;
		container.transform.localScale = new Vector3 (1.0f, 1.0f);

		character.transform.localPosition = Vector3.zero;
		container.transform.localPosition = Vector3.zero;

        this.setVisible(true);

        // Preloads the next character prefab in the background unless this value already uses the
        // last entry.
        if (index < CommonConfig.CHARACTER_DICTIONARY.Count - 1)
        {
            if (cb == null)
            {
                cb = delegate(UnityEngine.Object toLoadObject)
                {
                    return;
                };
            }
            StartCoroutine(BundleManager.LoadPrefabAsync(CommonConfig.CHARACTER_DICTIONARY[index + 1], "CommonBase/Characters", cb));
        }
		
	}

	// Initialize Empty Tile
	public void InitializeEmptyTile(Position position)
	{
		this.x = position.x;
		this.y = position.y;
		// Empty tiles build no container and lose their number texts.
		Type =  (int)Tile.TileType.EMPTY;

		// Create Empty tile
		this.previousPositions = new Stack<Position>();
		
		// Destroy the text
		foreach (TextMesh numberText in this.numberTextList) {
			Destroy(numberText.gameObject);
		}

		this.setVisible(true);
	}

	// Initialize Barrier Tile
	public void InitializeObstacleTile(Position position, int? age = null)
	{
		this.x = position.x;
		this.y = position.y;
		Type =  (int)Tile.TileType.OBSTACLE;
        this.age = age;

		container = new GameObject("container");
		// The block prefab is chosen by zone, so zone 2 loads Block2_prefab.
		block = Instantiate(BundleManager.LoadPrefab ("Block" + StageEngine.zone + "_prefab", "CommonBase/Block")) as GameObject;

		block.transform.parent = container.transform;
		container.transform.parent = this.transform;
		container.transform.localScale = new Vector3 (0.5f, 0.5f);
		block.transform.localPosition = Vector3.zero;
		container.transform.localPosition = Vector3.zero;

		this.previousPositions = new Stack<Position>(); 

		// Destroy the text
		foreach (TextMesh numberText in this.numberTextList) {
			Destroy(numberText.gameObject);
		}

		this.setVisible(true);
	}

    // Initialize Treasure Tile
    public void InitializeTreasureTile(Position position, int? age = null)
    {
        this.x = position.x;
        this.y = position.y;
        // A treasure is an obstacle type with isTreasure set, which gives it the delayed removal
        // in destroy.
        Type = (int)Tile.TileType.OBSTACLE;

        this.age = age;
        isTreasure = true;

        this.previousPositions = new Stack<Position>();

        container = new GameObject("container");
        block = Instantiate(BundleManager.LoadPrefab("Treasure", "CommonBase/Obstacle")) as GameObject;

        block.transform.parent = container.transform;
        container.transform.parent = this.transform;
        container.transform.localScale = new Vector3(0.5f, 0.5f);
        block.transform.localPosition = new Vector3(-0.98f, 0f);
        container.transform.localPosition = Vector3.zero;

        Animator anim = block.GetComponent<Animator>();
        // Only the parameter is incremented and the field keeps the given age, so the first clip
        // is one step above it: age 2 plays Treasure_3_shake.
        age = age + 1;
        anim.Play("Treasure_" + age + "_shake");
        // Destroy the text
        foreach (TextMesh numberText in this.numberTextList)
        {
            Destroy(numberText.gameObject);
        }

        this.setVisible(true);
    }

    /// <summary>
    /// Shakes while more than one turn is left, and plays the open animation once age is 1. An
    /// obstacle made from a fruit (ObstacleManager) has no treasure to animate.
    /// </summary>
    public void playAnimationTreasure()
    {
        Animator anim = isTreasure ? block.GetComponent<Animator>() : null;
        if (anim != null)
        {
            if (age != 1)
                anim.Play("Treasure_" + age + "_shake");
            else
                anim.Play("Treasure_" + age + "_open");
        }
    }

	/*
	 * Keep track of the previous position when there is a mutation in the position. Useful for undo
	 */
	public void savePosition()
	{
		this.previousPosition = new Position (this.x, this.y);
        // Pushes a new Position copy so that later moves do not change saved entries.
        this.previousPositions.Push(this.previousPosition);
	}

    public void deleteLastSavedPosition()
    {
        // Must follow a savePosition, because popping an empty stack throws. Afterwards
        // previousPosition falls back to the earlier saved entry, or to null.
        this.previousPositions.Pop();
        if (this.previousPositions.Count > 0)
            this.previousPosition = this.previousPositions.Peek();
        else
            this.previousPosition = null;
    }

	/*
	 * Update position
	 */
	public void updatePosition(Position position)
	{
		this.x = position.x;
		this.y = position.y;
	}

	public override string ToString()
	{
		return "x: " + this.x + " y: " + this.y + " value: " + this.value;
	}

	public void setUnstable(){
		this.isStable = false;
	}

	/*
	 * Called when the tile has finish its movement. Notify gameplay that the tile has stabilize
	 */
	public void setStable(){
		// Needs the GamePlay object found in Awake. The tile is marked stable before onTileStable
		// is called.
		lock (gamePlay) {
			this.isStable = true;
			this.gamePlay.onTileStable ();
		}
	}

	/*
	 * Set the lockTurn for a tile
	 */
	public void setLockTurn(int lockTurn){
		this.lockTurn = lockTurn;
	}

	/*
	 * Decrement the lockTurn until it's 0
	 */
	public void decrementLockTurn(){
		// Clamps at zero, so 1 becomes 0 and 0 stays 0.
		this.lockTurn = this.lockTurn <= 0 ? 0 : this.lockTurn - 1;
	}

	/*
	 * Decrease the age 
	 */
	public void decreaseAge(){
		// A null or zero age stays as it is, but the sprite is still refreshed after the move
		// animation.
		if (this.age != null && this.age > 0) {
			this.age -= 1;
		}
		StartCoroutine (setSprite (Actuator.moveTime));
	}

	/*
	 * Apply the effect of the age reaching zero, otherwise refresh the cage
	 */
	private IEnumerator setSprite(float delay = 0f) {
		yield return new WaitForSeconds(delay);	
		// At age 0 an obstacle is removed and an unmergeable or unmovable tile becomes normal; the
		// unmovable tile also loses its cage.
		if (this.age != null && this.age == 0) {
			switch(Type){
			case (int)TileType.OBSTACLE:	
				destroy();
				break;
			case (int)TileType.UNMERGEABLE:
                Type = (int)TileType.NORMAL;
				break;
			case (int)TileType.UNMOVABLE:
                Type = (int)TileType.NORMAL;
				destroyCage();
				break;
			}

		} else if (this.age != null && Type == (int)TileType.UNMOVABLE) {
			Cage _cage = this.transform.GetComponentInChildren<Cage>();
			if(_cage != null){
				Animator anim = _cage.GetComponent<Animator>();
				anim.Play("Cage_step0"+this.age+"_shake");
			}
		}
	}

	public void destroy(){
        if (isTreasure)
        {
            // Treasure tiles are removed one second later; other tiles are destroyed at once.
            StartCoroutine(destroyWithDelay());
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    private IEnumerator destroyWithDelay()
    {
        yield return new WaitForSeconds(1f);
        Destroy(this.gameObject);
    }

	public void destroyCage(){
		Cage _cage = this.transform.GetComponentInChildren<Cage>();
		if(_cage != null) Destroy(_cage.gameObject);
	}

	public void hide(){
		// Reports the tile as stable to GamePlay before hiding it, then disables its animators and
		// text.
		this.setStable ();
		this.setAnimate (false, true);
		this.setVisible (false);
	}

	public void show(){
		this.setVisible (true);
		this.setAnimate (true, true);
	}

	/// <summary>
	/// Besides setting isHidden, this toggles animators, texts, sprites and the collider. It also
	/// resets the sorting layers and refreshes the child stars.
	/// </summary>
	private void setVisible(bool visible){
		this.isHidden = !visible;
		
		this.setAnimate (visible, true);
		SpriteRenderer[] sprites = GetComponentsInChildren <SpriteRenderer> ();
		foreach (SpriteRenderer sprite in sprites) {
			sprite.enabled = visible;
			sprite.sortingLayerName = "Tile";
		}

		foreach (TextMesh numberText in this.numberTextList) {
			numberText.renderer.sortingLayerName = "Number";
		}
		statusText.renderer.sortingLayerName = "Number";

		Star[] stars = GetComponentsInChildren<Star>();
		foreach(Star star in stars){
			star.Refresh();
		}

		BoxCollider2D boxCollider = GetComponent <BoxCollider2D> ();
		if (boxCollider != null) {
			boxCollider.enabled = visible;
		}
	}

	// Enable or disable the character animation
	public void setAnimate(bool animate, bool setTextVisibility = true){
        Animator[] anims = this.gameObject.GetComponentsInChildren<Animator>();
        if (anims != null)
        {
            foreach (Animator anim in anims)
            {
                anim.enabled = animate;
            }
        }
		
        // When false, only the animators change and the texts keep their current visibility.
        if (setTextVisibility)
        {
            foreach (TextMesh numberText in this.numberTextList)
            {
                numberText.renderer.enabled = animate;
            }
		    statusText.renderer.enabled = animate;
        }
	}

	private void SetCage(Transform parent){
		Cage _cage = this.transform.GetComponentInChildren<Cage>();
		
		// Adds at most one cage, so assigning UNMOVABLE again does not add another.
		if(_cage == null){
			GameObject cageObject = Instantiate(BundleManager.LoadPrefab ("Cage", "CommonBase/Obstacle")) as GameObject;
            cageObject.transform.parent = parent.transform;
            cageObject.transform.localScale = new Vector3(0.65f, 0.65f, 1f);
            // Placed at the tile's world position at 0.65 scale under the given parent.
            cageObject.transform.position = parent.position;

			Animator anim = cageObject.GetComponent<Animator>();
			anim.Play("Cage_step0"+this.age+"_shake");
		}
	}
}
