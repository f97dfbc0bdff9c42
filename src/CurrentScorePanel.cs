/*
 * Score panel that shows the current score and turns it yellow for a high score. Setting Bonus
 * adds the bonus to the score already shown, updates the bonus label and raises BonusStarted.
 * Awake caches the child labels, so the setters need Awake first.
 */
using UnityEngine;

public class CurrentScorePanel: MonoBehaviour {
	private dfPanel _panel;
	
	private ScoreLabel currentScore;
	private BonusLabel bonusLabel;
	
	public CurrentScorePanel() {}
	
	public event ScoreEventHandler BonusStarted;
	
	public delegate void ScoreEventHandler();
	public void Awake () {
		_panel = GetComponent<dfPanel> ();
		currentScore = GetComponentInChildren<ScoreLabel>();
		bonusLabel = GetComponentInChildren<BonusLabel>();
	}

	/// <summary>
	/// TextMesh renderers are switched separately from the panel's IsVisible, so both must change
	/// to hide everything.
	/// </summary>
	public void setVisible(bool visible) {
		_panel.IsVisible = visible;
		TextMesh[] textList = gameObject.GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in textList) {
			textMesh.renderer.enabled = visible;
		}
	}
	
	public bool IsHighScore
	{
		set {
			var label = currentScore.GetComponent<TextMesh>();
			if (value==true) {
				label.color = Color.yellow;
			} else {
				label.color = Color.white;
			}
		}
	}

	public int Score
	{
		set {
			currentScore.Score = value;
		}
	}
	
	public int Bonus
	{
		set {
			// Adds to the score already displayed, so each set adds again.
			Score = currentScore.Score + value;
			bonusLabel.Bonus = value;
			// With no subscriber the event field is null, so it is checked before raising.
			if (BonusStarted != null) {
				BonusStarted();
			}
		}
	}
}
