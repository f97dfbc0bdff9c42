using UnityEngine;

/// <summary>
/// Displays a rank number by writing the assigned value as text into this object's dfLabel.
/// </summary>
public class TextNo : MonoBehaviour {
    dfLabel _label;

    // Use this for initialization
    public void Awake () {
        _label = GetComponent<dfLabel>();
	}

    public int rank {
        set {
            _label.Text = value.ToString();
        }
    }
}
