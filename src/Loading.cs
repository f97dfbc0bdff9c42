using UnityEngine;

/// <summary>
/// Shows "Loading..." while the tagged Engine's RankingEngine is loading; it needs an object tagged
/// "Engine".
/// </summary>
public class Loading : MonoBehaviour {
    private dfLabel _label;
	private RankingEngine _ranking;

	private string text;

    private void Awake() {
		_label = GetComponent<dfLabel>();
		_ranking = GameObject.FindGameObjectWithTag("Engine").GetComponent<RankingEngine>();

		_label.Text = "Loading...";
    }

    private void Update() {
		// A load that came back empty or failed shows "No result" until the next load.
		_label.Text = RankingEngine.noResult ? "No result" : "Loading...";
		_label.IsVisible = _ranking.loading || RankingEngine.noResult;
    }

}
