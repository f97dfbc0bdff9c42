/*
 * Shows one ranking row. init copies a static Ranking slot, filled by saveInitValue, into the
 * child username, score, image and rank components. setAvatarFrame then picks a frame sprite by
 * comparing the row with the local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingFrame : MonoBehaviour {

	public bool isInit;

	private dfSlicedSprite avatarFrame;

	private dfPanel _panel;
    /// <summary>
    /// Shared by all rows; holds only the most recently saved entry.
    /// </summary>
    private static Ranking ranking = new Ranking(0,string.Empty,string.Empty,0,0); 

	private Rank rank;

	private int playerID;
	private GamePlay gamePlay;

	void Awake(){
		isInit = false;
		_panel = GetComponent<dfPanel>();
	}

	/// <summary>
	/// rank must have a value, since reading Value on a null int? throws InvalidOperationException.
	/// </summary>
	public static void saveInitValue(int id , string username , string image , int score , int? rank){
        ranking.id = id;
        ranking.name = username;
        ranking.image = image;
        ranking.score = score;
        ranking.rank = rank.Value;
	}
    public void init(){   
        GetComponentInChildren<Username>().Value = ranking.name;
        GetComponentInChildren<ScoreLabel>().Score = ranking.score;
        GetComponentInChildren<GetSpriteImage>().URL = ranking.image;
        playerID = ranking.id;

        rank = GetComponentInChildren<Rank>();
        TextNo textNo = GetComponentInChildren<TextNo>();
        // A Rank child takes precedence over TextNo. avatarFrame is only looked up in that case,
        // so setAvatarFrame needs a row initialised with a Rank.
        if(rank != null){
            rank.Value = ranking.rank;
            avatarFrame = GetComponentInChildren<dfSlicedSprite>();
        }else if(textNo != null){
            textNo.rank = ranking.rank;
        }
        _panel.CanFocus = true;
        isInit = true;
    }



	public void setAvatarFrame(){
		// The own row is matched by the player ID stored in PlayerPrefs. A larger rank number than
		// RankingEngine.myRanking counts as lost, for example 7 against 3. An equal or smaller
		// number, or no own ranking, counts as won.
		if (PlayerPrefs.GetInt (ScoreManager.ID) == playerID) {
			avatarFrame.SpriteName = "cover-me";
			rank.IsLost = false;
			_panel.AutoFocus = true;
		} else if(RankingEngine.myRanking.HasValue && rank.Value > RankingEngine.myRanking.Value){
			avatarFrame.SpriteName = "cover-lost";
			rank.IsLost = true;
		}else {
			avatarFrame.SpriteName = "cover-win";
			rank.IsLost = false;
		}

	}
}
