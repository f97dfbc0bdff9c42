/*
 * Shows a player name in the label in upper case; set it only after Start has cached the label.
 */
using UnityEngine;

public class FriendName : MonoBehaviour {
	private dfLabel _label;
	
	public void Start() {
		_label = GetComponent<dfLabel> ();
	}

	public string PlayerName {
		set {
			_label.Text = value.ToUpper();
		}
	}

}
