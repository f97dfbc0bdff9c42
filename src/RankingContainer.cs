/*
 * Fills a scroll panel with ranking rows fetched from the RankingEngine. It either hands the whole
 * list to a RecycleItem that binds rows on demand, or adds one prefab at a time. Row data reaches
 * each RankingFrame through RankingFrame.saveInitValue, which writes a single static slot. Because
 * of that, every saveInitValue must be followed by that row's init before the next row is stored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RankingContainer : MonoBehaviour
{
	private dfScrollPanel _scrollPanel;
	private RankingEngine _rankingEngine;
	private TextNo _rank;

	private GameObject _rankingObject;

	private List<Ranking> rankingList;

	private RecycleItem recycleItem;
	public bool isItemRecycle = true;

	void Awake () {
		// Mode is set in Awake so it is already in place when Start sends the request with it.
		RankingEngine.mode = CommonConfig.ENDLESS_MODE ;
		_rankingEngine = GameObject.FindGameObjectWithTag ("Engine").GetComponent<RankingEngine>();
		_rankingObject = Resources.Load ("Prefabs/Ranking") as GameObject;
		recycleItem = GetComponent<RecycleItem> ();
		// isItemRecycle chooses the path for all later callbacks: BindData through RecycleItem, or
		// the addRanking and OnControlAdded chain.
		if (isItemRecycle) {
			recycleItem.bindDataCallback = new RecycleItem.BindDataCallback(BindData);
		} else {
			recycleItem.enabled = false;
		}
	}

	// Use this for initialization
	void Start () {
		_scrollPanel = GetComponent<dfScrollPanel> ();
		callAPI (RankingEngine.rankingType);
	}

	public void removeControl() {
		// Always takes index 0 because RemoveControl shrinks Controls, and loops until the panel
		// is empty.
		while (_scrollPanel.Controls.Count > 0) {
			dfControl control = _scrollPanel.Controls[0];
			_scrollPanel.RemoveControl(control);
			DestroyImmediate(control.gameObject);
		}
	}

	public void callAPI(int rankingType){
		// 1 is friends, 2 country, 3 world and 4 the player's own ranking; any other value sends
		// no request. Every branch delivers its result to setRankingData.
		if (rankingType == 1) {
			_rankingEngine.retrieveFriendRanking (RankingEngine.mode, 0, true, null, new RankingEngine.AllItemsCallback (setRankingData));
		} else if (rankingType == 2) {
			_rankingEngine.retrieveCountryRanking (RankingEngine.mode, 0, true, null, new RankingEngine.AllItemsCallback (setRankingData));
		} else if (rankingType == 3) {
			_rankingEngine.retrieveWorldRanking (RankingEngine.mode, 0, true, null, new RankingEngine.AllItemsCallback (setRankingData));
		} else if (rankingType == 4) {
			_rankingEngine.retrieveMyRanking (RankingEngine.mode, 0, true, null, new RankingEngine.AllItemsCallback (setRankingData));
		}
	}

	void Update () {
		// Hides the panel while the engine reports a request in progress.
		if (_rankingEngine.loading) {
			_scrollPanel.IsVisible = false;
		} else {
			_scrollPanel.IsVisible = true;
		}
	}

	private void setRankingData(List<Ranking> rankingList){
		if (isItemRecycle) {
			recycleItem.UpdateItemDataList(rankingList.ToArray());
        }else {
			// Kept as a queue that addRanking consumes from the front.
			this.rankingList = rankingList;
			StartCoroutine(addRanking());
		}
	}
		
	IEnumerator addRanking(){
		// Adds one row per call: waits 0.1 s, pops the head, stores it in the static slot and
		// instantiates the prefab. An empty list ends the chain.
		yield return new WaitForSeconds(0.1f);
		if (rankingList.Count > 0) {
			Ranking ranking = rankingList[0];
			rankingList.RemoveAt(0);
			RankingFrame.saveInitValue (ranking.id, ranking.name, ranking.image, ranking.score, ranking.rank);
			_scrollPanel.AddPrefab(_rankingObject);
		}
	}
	public void OnControlAdded(dfControl container, dfControl child)
	{
		if (!isItemRecycle) {
			RankingFrame rankingFrame = child.GetComponent<RankingFrame> ();
			// isInit keeps a row from being initialised twice and from starting an extra
			// addRanking.
			if(!rankingFrame.isInit){
				rankingFrame.init ();
				// Stretches the row to the container width and scales its height by the same
				// factor, so a 200 by 50 row in a 400-wide panel becomes 400 by 100.
				float width = child.Width;
				child.Width = container.Width;
				float scale = child.Width/width;
				child.Height *= scale;

				// The next row is requested only after this one has read the static slot, so its
				// data is not overwritten first.
				StartCoroutine(addRanking());
			}
		}
	}

	void BindData(dfControl _control , object _data){
        RankingFrame rankingFrame = _control.GetComponent<RankingFrame>();

        // _data is an element of the array passed to UpdateItemDataList, so the cast to Ranking
        // holds.
        Ranking ranking = (Ranking)_data;
        LogManager.Log(ranking.rank + " " + ranking.name);
        RankingFrame.saveInitValue(ranking.id, ranking.name, ranking.image, ranking.score, ranking.rank);
        rankingFrame.init();
    }

}
