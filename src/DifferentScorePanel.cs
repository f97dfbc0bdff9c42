/*
 * Panel that shows a score difference through a child ScoreLabel. setVisible toggles the panel and
 * each child TextMesh renderer, as the other score panels do.
 */
using UnityEngine;

public class DifferentScorePanel: MonoBehaviour {

	private dfPanel _panel;
    
	private ScoreLabel differentScore;

	
	public DifferentScorePanel() {}

	
	public void Awake () {
		_panel = GetComponent<dfPanel>();
		differentScore= GetComponentInChildren<ScoreLabel>();
	}
	
	public void setVisible(bool visible) {
		_panel.IsVisible = visible;
		TextMesh[] textList = gameObject.GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in textList) {
			textMesh.renderer.enabled = visible;
		}
	}
	
	public int Score
	{
		set {
			differentScore.Score = value;
		}
	}
	
}
