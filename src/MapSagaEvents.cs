/*
 * Builds the stage buttons and zone gates on one map section. Awake collects the GameStage slots,
 * and MapSagaPanelEvents later calls LoadMap to start setMapSaga. setMapSaga waits until the end
 * of the frame. Then, once and only while ContainerMapSagaEvents.stageList is set, it creates a
 * button per stage slot and a gate container per zone slot, using the shared lists and
 * ScrollMapSagaPanelEvents' current stage, player and max zone.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MapSagaEvents : MonoBehaviour
{
		GameStage[] gameStageList;
		bool isInit;
		public int mapIndex;
	
		public MapSagaEvents ()
		{
		}

		public void Awake ()
		{
				// The slot array is fixed here, so setStageButton only sees GameStage children
				// that exist at Awake.
				gameStageList = GetComponentsInChildren <GameStage> ();
		}

		public void LoadMap ()
		{
				StartCoroutine (setMapSaga ());
		}

		public IEnumerator setMapSaga ()
		{
				// wait for wake up all child
				yield return new WaitForEndOfFrame ();
				// isInit stops repeated LoadMap calls from building twice. While stageList is
				// still null nothing is built and isInit stays false, so a later call can retry.
				if (isInit == false && ContainerMapSagaEvents.stageList != null) {
						// add stage 
						setStageButton (ContainerMapSagaEvents.stageList, ScrollMapSagaPanelEvents.currentStage, ScrollMapSagaPanelEvents.player);
						// add zone 
						setAllZoneGate (ContainerMapSagaEvents.zoneList, ScrollMapSagaPanelEvents.maxZoneId); 
						isInit = true;
				}

		}

		public void setStageButton (List<Stage> stageList, int currentStage, Player player)
		{
		
				foreach (GameStage gameStage in gameStageList) {
						// stageNumber is 1-based, e.g. slot 5 reads stageList[4]. Slots numbered
						// above the stage count are skipped, and a number must be at least 1.
						if (gameStage != null && gameStage.stageNumber <= ContainerMapSagaEvents.stageList.Count) {
								//find gateway location
								int index = gameStage.stageNumber - 1;
								int MAX_FRIENDS_SHOW = 3;
								Stage stage = stageList [index];
				
				
								//create button to MapSaga
								var stageButton = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Map/UIInnerStage"));

								//set button under map
								stageButton.transform.SetParent (gameStage.transform);
								// The button takes the slot's world position and a unit local
								// scale, so it sits on the slot whatever the parent's scaling.
								stageButton.transform.position = gameStage.transform.position;
				
								// set sacle equal original
								stageButton.transform.localScale = new Vector3 (1, 1, 1);
				
								//initial content in button
								StageButton stageController = gameStage.GetComponentInChildren<StageButton> ();
								// The StageButton is looked up on the slot, so it is the button
								// just added unless the slot already held another one.
								stageController.stageNumber = gameStage.stageNumber;
								stageController.zoneId = stage.zone_id;
				
								// IsComplete is only ever set to true; a stage without hasStage
								// keeps the button's default.
								if (stage.hasStage) {
										stageController.IsComplete = true;
								}
				
								stageController.Star = stage.star;
				
				
				
								// Only the stage whose stage_id equals currentStage is unlocked
								// here. It also gets the player marker and the particle, and
								// becomes ScrollMapSagaPanelEvents.currentPanel.
								if (currentStage == stage.stage_id) {
										//set global variable
										stageController.IsUnlock = true;
										stageController.setMyStagePosition (player);
										ScrollMapSagaPanelEvents.currentPanel = gameStage.gameObject;
										//set Particle effect
										var goParticle = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Map/CurrentStage_Particle_Prefab"));
										goParticle.transform.SetParent (gameStage.transform);
										goParticle.transform.position = gameStage.transform.position;
										goParticle.transform.localScale = new Vector3 (1, 1, 1);						
								}
				
				
				
								//set friend avatar
								if (stage.friends.Count > 0) {	
										//less than 3 avatar (always hard code)                          
										if (stage.friends.Count <= MAX_FRIENDS_SHOW) {
												// Caps the shown friends at three. For example, 5
												// friends show indexes 2, 1, 0, and 2 friends show
												// 1, 0.
												MAX_FRIENDS_SHOW = stage.friends.Count;
										}
					
										//create layer (right first)
										for (int j = MAX_FRIENDS_SHOW - 1; j >= 0; j--) {
												// The descending loop gives friend j layer j, adding
												// the highest index first.
												stageController.setFriendStagePosition (stage.friends [j], j);                    
										}
								}
						}
				}

		}

		/// <summary>
		/// Each GameZone slot numbered at most zoneList.Count gets a UIInnerZone container, whose
		/// BoxGate children are set up from zoneList[zoneNumber - 1]. zoneId decides which gates
		/// are clickable.
		/// </summary>
		public void setAllZoneGate (List<Zone> zoneList, int? zoneId)
		{
				GameZone[] gameZoneList = GetComponentsInChildren <GameZone> ();
	
				foreach (GameZone gameZone in gameZoneList) {
						if (gameZone != null & gameZone.zoneNumber <= zoneList.Count) {
								//create container
								var container = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Map/UIInnerZone"));
								container.transform.SetParent (gameZone.transform);
								container.transform.position = gameZone.transform.position;
								container.transform.localScale = new Vector3 (1, 1, 1);
					
								BoxGate[] boxZoneList = container.GetComponentsInChildren <BoxGate> ();//separate name
								Zone zone = zoneList [gameZone.zoneNumber - 1];
					
					
								// Collects, in order, the unlocks of every data entry in the first
								// condition group only, skipping those whose type is "item" or
								// "stage". With no groups the list stays empty.
								List<Unlock> unlockFilterList = new List<Unlock> ();
					
								if (zone.unLockConditionGroup.Count > 0) {
									for (int i = 0; i < zone.unLockConditionGroup[0].data.Count; i++) {
											foreach (Unlock unlock in zone.unLockConditionGroup[0].data[i].unlocks) {					
												if (!unlock.type.Equals ("item") && !unlock.type.Equals ("stage")) {
														unlockFilterList.Add (unlock);				
												}					
										}
									}
								}

					
								// count pairs boxes with the filtered unlocks in order, e.g. 3
								// boxes and 2 unlocks give images to the first two boxes only.
								int count = 0;
								Unlock[] unlockArr = unlockFilterList.ToArray ();
					
								foreach (BoxGate item in boxZoneList) {
										// Every box gets the zone id and the full condition group,
										// not only the filtered unlocks.
										item.setzoneId (zone.zone_id);
										item.setCondition(zone.unLockConditionGroup);
										if (zone.hasZone) {
												item.setUnlock ();
										}
					
												
										// A gate is clickable only when zoneId has a value equal
										// to this zone's zone_id. A null zoneId leaves every gate
										// unclickable.
										item.setCanClick (zoneId != null && zoneId == zone.zone_id);

										if (count < unlockArr.Length) {
												item.setImageBox (unlockArr [count]);
												count++;
										}
								}
						}
				}
		}
	

}
