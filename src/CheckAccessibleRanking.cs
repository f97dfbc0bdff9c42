using UnityEngine;

public class CheckAccessibleRanking : MonoBehaviour {

	private dfPanel _panel;
	public int referentType;
	// Use this for initialization
	void Start () {
		_panel = GetComponent<dfPanel> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Hides the panel once the ranking type differs; it never shows it again.
		if (RankingEngine.rankingType != referentType) {
			_panel.IsVisible = false;
		}
	}
}
