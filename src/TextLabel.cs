/*
 * Gives this object's TextMesh renderer the shared static textSortOrder when the object wakes.
 */
using UnityEngine;

public class TextLabel : MonoBehaviour {
    public static int textSortOrder = 100;

    private TextMesh text;

	// Use this for initialization
	void Awake () {
        text = GetComponent<TextMesh>();
        text.renderer.sortingOrder = textSortOrder;
	}
}
