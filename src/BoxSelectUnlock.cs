/*
 * Shows one dfGUI unlock box as either a friend's web image or an animal sprite from the
 * "atlas_mission_dynamic" atlas. A click on a locked box for the current stage queues
 * "unlock_zone_" plus the zone id in MessageEngine.itemToSend. It then opens the stage ranking
 * popup in request mode and initializes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxSelectUnlock: MonoBehaviour {

	//sprite of icon animal
	public dfSlicedSprite monterSprite;
	
	//url of iconFriend
	public dfWebSprite friendSprite;
	
	private bool hasUnlock;

	//id of box
	private int zoneID;

	//is current stage
	private bool isCurrentStage;

	public void Awake()
	{
		
	}
	
	
	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Both flags start false, so the box reacts only after setIsCurrentStage and while it is
		// still locked.
		if (hasUnlock == true || isCurrentStage==false ) {
			return;
		}
		
		// Set before the popup is built; zone 4 gives "unlock_zone_4".
		MessageEngine.itemToSend = "unlock_zone_" + zoneID;
		GameObject stageRankingPopup = GameObject.Instantiate(BundleManager.LoadPrefab("Popup_StageRanking_Prefab", "CommonPopup")) as GameObject;
		StageRankingListContainer stageRankingListContainer = stageRankingPopup.GetComponentInChildren<StageRankingListContainer>();
		stageRankingListContainer.action = CommonConfig.REQUEST_ACTION;
		stageRankingListContainer.Init();
	}
	
	
	public void setImageBox(Unlock unlock)
	{
		
		// if type is message ... setimage friend
		// else type is achievement.. setImageAnimal
		
		if (unlock.type.Equals ("message")) {
			friendSprite.URL = unlock.image;
			monterSprite.Hide();
		}else if(unlock.type.Equals ("achievement")){
			monterSprite.Atlas = ReplaceAtlasManager.LoadAtlasFromName ("atlas_mission_dynamic",null);
			monterSprite.SpriteName = unlock.image;
		}
	}

	public void setIsCurrentStage(){
		this.isCurrentStage = true;
	}
	
	public void setZoneId(int zoneID){
		this.zoneID = zoneID;
	}
	
	public void setUnlock()
	{
		hasUnlock = true;
	}
	
	public void setCanClick(bool canClick){
		hasUnlock = !canClick;
	}

	public void setCondition(List<UnLockConditionGroup> unLockConditions){
		// Marks the box as locked again; the list itself is not stored.
		this.hasUnlock = false;
	}
}
