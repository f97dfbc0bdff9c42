/*
 * Turns input into move directions for GamePlay: 0 up, 1 right, 2 down, 3 left. CheckInput reads a
 * mouse or touch drag past a physical distance, the arrow keys, or an autoplay timer that cycles
 * the directions. Update sends the result to gamePlay.move, to the tutorial, or in tile-select
 * state picks a tile by raycast. Autoplay shortens Actuator.moveTime and Update puts the saved
 * value back once autoplay ends.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public static bool autoPlay = false;
	/// <summary>
	/// Drag length in millimetres that counts as a swipe.
	/// </summary>
	public static float mmDistanceThreshold = 2.5f;
	public static float autoPlayInterval = 0.02f;

	/// <summary>
	/// The same threshold in pixels, set in Start; at 320 dpi it is 320 / 25.4 * 2.5 ≈ 31.5 px.
	/// </summary>
	float distanceThreshold;
    
    float countdown;
	/// <summary>
	/// Actuator.moveTime from before autoplay first ran; null until then.
	/// </summary>
	float? initialMoveTime = null;

    Vector3? start = null;
	Vector3? end = null;

	int? direction = null;
	/// <summary>
	/// Last direction autoplay sent; starts at 0, so the first autoplay move is 1.
	/// </summary>
	int previousDirection;

	GamePlay gamePlay;
    GameTutorialEvent tutorial;
	// Use this for initialization
	void Start()
    {
		// Screen.dpi can report zero; 160, the baseline screen density, stands in for it then.
		distanceThreshold = (Screen.dpi > 0 ? Screen.dpi : 160f) / 25.4f * mmDistanceThreshold;
		gamePlay = GameObject.Find("GamePlay").GetComponent<GamePlay>();
        Input.simulateMouseWithTouches = true;
        countdown = autoPlayInterval;
	}

    /// <summary>
    /// Returns a direction for this frame, or null when nothing crossed a threshold.
    /// </summary>
    int? CheckInput()
    {
        int? dir = null;

        if (Input.GetMouseButtonDown(0))
        {
            // A new press only records the start point; no direction comes until a held frame
            // later.
            start = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            // Start is null after a move is taken, so one drag gives one move until the button is
            // pressed again.
            if (start != null)
            {
                end = Input.mousePosition;
                // The larger axis wins: a drag of (+40, -10) px is horizontal and gives 1 when 40
                // is above the threshold.
                if (Mathf.Abs(end.Value.x - start.Value.x) > Mathf.Abs(end.Value.y - start.Value.y))
                {
                    if (end.Value.x - start.Value.x > distanceThreshold)
                    {
                        dir = 1;
                    }
                    else if (start.Value.x - end.Value.x > distanceThreshold)
                    {
                        dir = 3;
                    }
                }
                else
                {
                    if (end.Value.y - start.Value.y > distanceThreshold)
                    {
                        // Screen y grows upward, so a drag up gives 0.
                        dir = 0;
                    }
                    else if (start.Value.y - end.Value.y > distanceThreshold)
                    {
                        dir = 2;
                    }
                }
            }
        }
		
		// While autoplay runs the key checks are skipped; a swipe direction from above still
		// stands unless the timer fires this frame.
		if (autoPlay && !gamePlay.isGameTerminated())
        {
			if (initialMoveTime == null)
				initialMoveTime = Actuator.moveTime;

			Actuator.moveTime = autoPlayInterval;
			countdown -= Time.deltaTime;
			if (countdown <= 0f)
            {
				// Cycles 1, 2, 3, 0 and back to 1, one step each autoPlayInterval seconds.
				dir = (previousDirection + 1) % 4;
				previousDirection = dir.Value;
				countdown = autoPlayInterval;
			}
		}
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            dir = 0;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            dir = 1;
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            dir = 2;
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            dir = 3;
        }
        else if(Input.GetKeyDown(KeyCode.I))
        {
            // Toggling the item state gives no direction this frame.
            gamePlay.toggleUseItemState();
        }
        
        return dir;
    }

    // Update is called once per frame
    void Update()
    {
        Input.simulateMouseWithTouches = true;

        switch (GamePlay.state)
        {
            case (int)GamePlay.State.NORMAL:
                direction = CheckInput();
                if (gamePlay.isGameTerminated())
                {
                    autoPlay = false;
                }
				// Puts the saved move time back once autoplay is off or the game has ended.
				if (!autoPlay && initialMoveTime != null)
                {
					Actuator.moveTime = initialMoveTime.Value;
				}

                // While paused the direction is dropped and start kept, so the same drag can still
                // count after the pause.
                if (direction != null && !Pause.isPause)
                {
					gamePlay.move(direction.Value);
                    this.direction = null;
                    this.start = null;
                }
                break;

                
            case (int)GamePlay.State.SELECT_TILE:
                if (Input.GetMouseButtonDown(0))
                {
                    Tile tile = CheckSelectTile();
                    if (tile != null)
                    {
						gamePlay.selectTile(tile);
                    }
                }

                if (Input.GetKeyDown(KeyCode.I))
                {
                    gamePlay.toggleUseItemState();
                }
                // Clears any drag start so a press made while selecting a tile doesn't become a
                // swipe later.
                this.start = null;
                break;

            case (int)GamePlay.State.TUTORIAL:
                direction = CheckInput();
                if (direction != null)
                {
                    // Looked up on each direction, since the tutorial object can change between
                    // inputs.
                    tutorial = GameObject.FindGameObjectWithTag("Tutorial").GetComponentInChildren<GameTutorialEvent>();
                    tutorial.TutorialInput(direction);
                    this.direction = null;
                    this.start = null;
                }
                break;
        }

    }

    Tile CheckSelectTile()
    {
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);        
        // A zero direction makes the raycast a point test at the touched world position.
        RaycastHit2D hit = Physics2D.Raycast(mousePosition, Vector2.zero);
        if (hit)
        {
            if (hit.collider != null)
            {
                GameObject gameObj = hit.collider.gameObject;
                if (gameObj.tag == "Tile")
                {
                    return gameObj.GetComponent<Tile>();
                }
            }
        }

        return null;
    }
}
