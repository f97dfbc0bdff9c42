/*
 * Fills a virtual scroll list of friend rankings for a stage. The list comes from stageRankingList
 * if set before Init, or from RankingEngine as heart rankings or unlock-stage friends. On the Map
 * scene, a one-entry reply with a stage set opens that user's profile popup and destroys go
 * instead. Update counts each entry's sec_left down to zero, and the row views read these same
 * objects. Init must run first, since it looks up the scroll panel and the engine.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageRankingListContainer : MonoBehaviour {

	#region init data
	dfScrollPanel _scrollPanel;

    RankingEngine rankingEngine;
	public List<StageRanking> stageRankingList;
	public dfPanel inviteFriendPanel;
	public string action; //send request
	public int? stage;
	public GameObject go;
	#endregion

	#region Unity methods
	public void Start() {

	}
	
	public void Init(){
		_scrollPanel = GetComponent<dfScrollPanel>();
		rankingEngine = GetComponent<RankingEngine>();
		LoadingManager.ShowLoading(false);
		if(stageRankingList == null){
			if(MessageEngine.itemToSend.Equals("heart")){
				rankingEngine.retrieveFriendStageRanking(new RankingEngine.AllStageItemsCallback(addStageRankingObject), stage);
			} else {
				rankingEngine.retrieveFriendUnlockStage(new RankingEngine.AllStageItemsCallback(addStageRankingObject));
			}
		} else {
			addStageRankingObject(stageRankingList);
		}
	}

    public void Update() {
		if (this.stageRankingList!=null) {
			foreach (StageRanking item in this.stageRankingList) {
				if(item.sec_left>0){
					item.sec_left -= Time.deltaTime;
				}
				// Clamps at zero, which StageRankingEvents treats as sendable and shows as a blank
				// time.
				if(item.sec_left<=0){
					item.sec_left = 0;
				}
			}
		}
    }
	#endregion

    #region StageRankingListContainerEvents
    /* A method to add StageRankingObject to the scroll list 
     * using Virtual Scrolling technique. 
     */
    public void addStageRankingObject(List<StageRanking> stageRankingList) {
		if(stageRankingList.Count == 1 && Application.loadedLevelName.Equals("Map") && this.stage != null){
			GameObject profilePopup = Instantiate(BundleManager.LoadPrefab("Popup_UserProfile_Prefab", "CommonPopup")) as GameObject;
			profilePopup.GetComponentInChildren<UserProfileDialogEvents>().stageRanking = stageRankingList[0];
			Destroy(this.go);
		} else {
			if(stageRankingList.Count > 0){
				this.stageRankingList = stageRankingList;
				this._scrollPanel.IsVisible = true;
				this.inviteFriendPanel.IsVisible = false;
				// Virtualizes the list kept on this container, so Update's countdown is what the
				// rows display.
				this._scrollPanel.Virtualize(this.stageRankingList);
			} else {
				this._scrollPanel.IsVisible = false;
				this.inviteFriendPanel.IsVisible = true;
			}
		}
		LoadingManager.HideLoading ();
    }

	/* A handler to adjust each StageRankingEvents
     * object's size after it is added to the container.
     */
	public void OnControlAdded(dfControl container, dfControl child) {
		float oldWidth = child.Width;
		// Scales rows to the panel width while keeping their aspect: a 400x80 row in a 301-wide
		// panel becomes 300 wide and 60 high.
		child.Width = _scrollPanel.Width - 1;
		float ratio = child.Width / oldWidth;
		child.Height *=  ratio;
		child.GetComponent<StageRankingEvents>().container = this;
	}
    #endregion

    #region public methods
    /* A method to remove one StageRankingEvents at a specified
     * index.
     */
    public void removeStageRanking(int index) {
        this.stageRankingList.RemoveAt(index);
        // Saves and restores the scroll position around the rebuild so the view stays where it
        // was.
        Vector2 scrollPosition = this._scrollPanel.ScrollPosition;
        this._scrollPanel.ResetVirtualScrollingData();
        this._scrollPanel.Virtualize(this.stageRankingList);
        this._scrollPanel.ScrollPosition = scrollPosition;
    }
    #endregion
}
