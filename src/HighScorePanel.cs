/*
 * Shows or hides a panel together with every child TextMesh and SpriteRenderer, and passes a score
 * to a child ScoreLabel.
 */
using UnityEngine;

public class HighScorePanel : MonoBehaviour {

	private dfPanel _panel;
	private ScoreLabel highScore;

    public bool inverse = false;

	// Use this for initialization
	public void Awake () {
		_panel = GetComponent<dfPanel> ();
		highScore = GetComponentInChildren<ScoreLabel> ();
	}

	public void setVisible(bool visible, bool ignoreInverse=false){
		// With inverse set and ignoreInverse false, XOR flips the request, so setVisible(true)
		// hides everything; ignoreInverse restores the plain meaning.
		_panel.IsVisible = (inverse && !ignoreInverse) ^ visible;
        TextMesh[] labels = GetComponentsInChildren<TextMesh>();
        foreach (TextMesh label in labels)
        {
            label.renderer.enabled = (inverse && !ignoreInverse) ^ visible;
        }

        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sprite in sprites)
        {
            sprite.enabled = (inverse && !ignoreInverse) ^ visible;
        }
	}
	
	public int Score{
		// Writes are dropped when Awake found no ScoreLabel.
		set{ if(highScore != null){highScore.Score = value;}}
	}
	
}
