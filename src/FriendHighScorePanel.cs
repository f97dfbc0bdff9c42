/*
 * Shows one friend's ranking row. Awake caches the panel and its child rank, name, score and
 * avatar components, and assigning FriendRanking copies a Ranking's fields into them.
 */
using UnityEngine;
using SimpleJSON;


public class FriendHighScorePanel : MonoBehaviour {
	private dfPanel _panel;
	private FriendRank friendRank;
	private FriendName friendName;
	private ScoreLabel friendHighScore;
	private FriendAvatarImage friendAvatarImage;
	
	public void Awake() {
		_panel = GetComponent<dfPanel> ();
		friendRank = GetComponentInChildren<FriendRank>();
		friendName = GetComponentInChildren<FriendName>();
		friendHighScore = GetComponentInChildren<ScoreLabel>();
		friendAvatarImage = GetComponentInChildren<FriendAvatarImage> ();
	}
	public void setVisible(bool visible) {
		
		_panel.IsVisible = visible;
		
		// TextMesh children are switched through their renderers so they follow the panel's
		// visibility.
		TextMesh[] textMeshs = GetComponentsInChildren<TextMesh>();
		foreach (TextMesh textMesh in textMeshs) {
			textMesh.renderer.enabled = visible;
		}
	}

	public Ranking FriendRanking {
		set {
			friendHighScore.Score = value.score;			
			friendRank.Rank = value.rank;		
			friendName.PlayerName = value.name;
			friendAvatarImage.URL = value.image;
		}
	}
	
}
