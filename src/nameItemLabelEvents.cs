/*
 * Sets the text of this object's label.
 */
using UnityEngine;
using SmartLocalization;

public class nameItemLabelEvents : MonoBehaviour {

    private dfLabel _label;

    public void Start() {
        _label = this.GetComponent<dfLabel>();
    }
    
    public void setText(string text) {
        _label.Text = text;
    }
}
