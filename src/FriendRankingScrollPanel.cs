/*
 * Fills a scroll panel with friend ranking rows, one per round trip. Awake requests friend
 * rankings, and the callback stores the list and starts addRanking. That coroutine removes the
 * first entry, passes its values to RankingFrame.saveInitValue and adds a frame prefab. When the
 * panel reports the new child, OnControlAdded sets that row up and restarts addRanking, until the
 * list is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendRankingScrollPanel : MonoBehaviour
{
    private dfScrollPanel _scrollPanel;
    private RankingEngine rankingEngine;
    private GameObject friendFrameObject;
    private List<Ranking> rankingList;
    private bool weekly = true;
	void Awake() {
		friendFrameObject = Resources.Load("Prefabs/Friend_Frame") as GameObject;
        _scrollPanel = GetComponent<dfScrollPanel>();

		rankingEngine = GetComponent<RankingEngine>();

		RankingEngine.rankingType = 1;

		// Saga mode asks for the all-time ranking instead of the weekly one.
		if(GamePlay.mode == CommonConfig.SAGA_MODE)
			weekly = false;

		init();
	}

	public void init() {

		rankingEngine.retrieveFriendRanking(GamePlay.mode, StageEngine.stage.GetValueOrDefault(), weekly, null, setRankingData);
	}

	private void setRankingData(List<Ranking> rankingList) {
        this.rankingList = rankingList;
        StartCoroutine(addRanking());
	}

	private IEnumerator addRanking() {
		yield return new WaitForSeconds(.1f);
		if(rankingList.Count > 0) {
            Ranking ranking = rankingList[0];
            rankingList.RemoveAt(0);
            RankingFrame.saveInitValue(ranking.id, ranking.name, ranking.image, ranking.score, ranking.rank);
            _scrollPanel.AddPrefab(friendFrameObject);
		}
	}

    
    public void OnControlAdded(dfControl container, dfControl child)
    {
        // Checking isInit keeps a frame that is already set up from being set up again and from
        // starting another addRanking.
        if(child.GetComponent<RankingFrame>().isInit == false) {
			child.GetComponent<RankingFrame>().init();
			child.GetComponent<RankingFrame>().setAvatarFrame();
			_scrollPanel.Reset();
			StartCoroutine(addRanking());
		}

    }



}
