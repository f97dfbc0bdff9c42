/*
 * Shows a rank number on a TextMesh drawn at the static sort order, and can tilt it once to mark a
 * lost rank.
 */
using UnityEngine;

public class Rank : MonoBehaviour {

    private TextMesh text;
    private bool? isLost;
    private int rank;
    public static int rankSortOrder = 100;
    
    private void Awake() {
        isLost = null;
        text = GetComponent<TextMesh>();
        text.renderer.sortingOrder = rankSortOrder;
    }

    public int Value {
        get {
            return rank;
        }

        set {
			// if number is big than 99 show 99+
			rank = value;
			// For example, 1234 shows 99+ and 42 shows 42, while Value still returns the full
			// number.
			text.text = value <= 99 ? value.ToString("n0") : "99+";
        }
    }

    public bool IsLost {
        set {
            // Only the first assignment has any effect, since isLost is non-null afterwards.
            if (isLost == null)
            {
                if (value)
                {
                    text.lineSpacing = 1.5f;
                    text.transform.Rotate(0f, 0f, -40f);
                    isLost = true;
                }
                else
                {
                    text.transform.Rotate(0f, 0f, 0f);
                    text.lineSpacing = 1.25f;
                    isLost = false;
                }
            }
        }
    }



}
