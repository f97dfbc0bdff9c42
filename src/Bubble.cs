/*
 * Shows a score as text. Awake puts the text and a hidden x2 sprite on the Number sorting layer
 * and picks a font size, and Start applies that size with the value from setScore, so setScore
 * must be called before Start runs.
 */
using UnityEngine;

public class Bubble : MonoBehaviour {
	private GamePlay gamePlay;
	
	private TextMesh _bubble;
	private int _size;
    private string value;
    public SpriteRenderer x2Sprite;

	private void Awake() {
		_bubble = GetComponent<TextMesh>();
        _bubble.renderer.sortingLayerName = "Number";
        _bubble.renderer.sortingOrder = 100;
        x2Sprite.sortingLayerName = "Number";
        x2Sprite.sortingOrder = 100;
        x2Sprite.enabled = false;

        // Integer Range excludes 24, so sizes run from 16 to 23.
        _size = UnityEngine.Random.Range(16, 24);
	}

    public void Start() {
        _bubble.fontSize = _size;
        _bubble.text = value;
    }

    public string setScore {
        set {
            this.value = value;
        }
    }

    public void useX2Item() {
        x2Sprite.enabled = true;
    }

    public void setStable() {
        destroy();
    }

    public void destroy() {
        Destroy(gameObject);
    }
}
