/*
 * Splits the stored LuckyDraw play total by the configured draw count: the quotient is the number
 * of draws earned and the remainder drives the label. For example, a total of 23 with a count of
 * 10 gives 2 draws and a label of "30%". The count must be nonzero.
 */
using UnityEngine;
	
public class CountLabelEvents : MonoBehaviour {

    private dfLabel _label;
    public void Awake()
    {
        _label = GetComponent<dfLabel>();
    }

    public void Start()
    {
        RefreshLuckyDraw();
    }

    public void RefreshLuckyDraw()
    {
        _label.Text = PlayCount*100/CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT + "%";
    }

	public static int LuckyDrawCount{
		get{
			return PlayerPrefs.GetInt("LuckyDraw")/CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT;
		}
	}
	
	public static int PlayCount{
			get{
				return PlayerPrefs.GetInt("LuckyDraw") % CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT;
	}
	}
}
