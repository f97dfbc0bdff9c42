/*
 * Writes a name into whichever of dfLabel, dfRichTextLabel and TextMesh this object has, skipping
 * any that are missing. Awake also gives the TextMesh renderer the shared nameSortOrder.
 */
using UnityEngine;

public class Username : MonoBehaviour {
    public static int nameSortOrder = 100;
    private dfRichTextLabel richlabel;
    private dfLabel label;
    private TextMesh text;
	
    public void Awake()
    {
        label = GetComponent<dfLabel>();
        richlabel = GetComponent<dfRichTextLabel>();
        text = GetComponent<TextMesh>();

        if (text != null) {
            text.renderer.sortingOrder = nameSortOrder;
        }
    }
    /// <summary>
    /// Write-only; set it after Awake has cached the components, or nothing is updated.
    /// </summary>
    public string Value
    {
        set
        {
            if (label != null) {
                label.Text = value;
            }
            if (richlabel != null) {
                richlabel.Text = value;
            }
            if (text !=null) {
                text.text = value;
            }
        }
    }
}
