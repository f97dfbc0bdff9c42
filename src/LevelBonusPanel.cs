/*
 * Shows a bonus as a percentage in a child label, and shifts the panel's y by its own height when
 * told the score is no high score.
 */
using UnityEngine;

public class LevelBonusPanel : MonoBehaviour {
	
	private dfPanel _panel;
	private dfLabel _label;
	
	// Use this for initialization
	public void Awake () {
		_panel = GetComponent<dfPanel> ();
		_label = GetComponentInChildren<dfLabel> ();
	}

	public void setVisible(bool isVisible){
		_panel.IsVisible = isVisible;
	}
	
	public void setValue(int bonus){
		_label.Text = bonus + "%";
	}

	public bool IsHighScore{
		set{
			// Each false write shifts again; true does nothing.
			if(!value){
				Vector3 position = _panel.Position;
				position.y = position.y - _panel.Height;
				_panel.Position = position;
			}
		}
	}
}
