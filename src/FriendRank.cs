/*
 * Shows a rank as the number followed by a dot, so 3 becomes "3.".
 */
using UnityEngine;
 
public class FriendRank : MonoBehaviour {
	private dfLabel _label;

	public void Start() {
		_label = GetComponent<dfLabel> ();
	}

    public int Rank
    {
		set {
			_label.Text = value+".";
		}
	}

}
