/*
 * Drives the saga map screen. Awake resets the shared static stage, zone and reward lists, shows
 * the loading screen and asks StageEngine for the stage list. Its callback, setAllButtonInMap,
 * publishes those lists and builds the map and stage buttons. It then reads PlayerPrefs timestamps
 * and counters to decide which popups (ticket, daily bonus, help friend) and whether the
 * rewarded-video panel appear, and whether to auto-open a stage. Popups are created hidden into
 * popupList, and Update reveals them one at a time from the head of that queue.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class ContainerMapSagaEvents : MonoBehaviour
{
		public dfPanel rainbowPanel;


		private LetSpinButton letSpinButton;
		public static List<Reward> rewardlist;
		public static List<Stage> stageList;
		public static List<Zone> zoneList;
		private List<GameObject> popupList;
		public static bool checkFirstTicket;
		public static float height;

		// load zone asset
		public Sprite zoneGateActive;
		public Sprite zoneGateInactive;

		// load stage asset
		public Sprite stageMonsterPassed;
		public Sprite stageMonsterInactive;
		public Sprite stagePassed;
		public Sprite stageActive;
		public Sprite stageInactive;
		public Sprite stageFriendBorder;
		public Sprite[] animalSprites;
		// Use this for initialization
		public void Awake ()
		{
			
				// Cleared so that MapSagaEvents.setMapSaga, which builds nothing while stageList
				// is null, waits for the fresh StageEngine result.
				rewardlist = null;
				stageList = null;
				zoneList = null;
				// Queue of hidden popups. Update shows the head entry and removes it only after
				// its GameObject has been destroyed.
				popupList = new List<GameObject> ();
                LoadingManager.ShowLoading(true);
		Instantiate (BundleManager.LoadPrefab("Popup_Bar_Prefab", "CommonPopup"));


				// get max of zone number
				GameZone[] gameZoneList = GetComponentsInChildren <GameZone> ();
				// Largest zoneNumber among the child GameZone slots, e.g. zones 1, 4 and 2 give 4.
				// It stays 0 when there are no zones.
				int maxNumber = 0;
				foreach (var item in gameZoneList) {
						if (item.zoneNumber > maxNumber) {
								maxNumber = item.zoneNumber;
						}
				}
				PopupUnlockIsland.MaxZone = maxNumber;


				Singleton<AchievementEngine>.instance.retrieveAchievement 
		("monster", null);
				// The map buttons, the popups and the hiding of the loading screen all happen in
				// this callback, once StageEngine delivers the lists.
				Singleton<StageEngine>.instance.retrieveStageList 
		(setAllButtonInMap);
		}

		private void setAllButtonInMap (List<Stage> stageList, List<Zone> zoneList, List<Reward> rewardlist)
		{
				ContainerMapSagaEvents.rewardlist = rewardlist;
				ContainerMapSagaEvents.stageList = stageList;
				ContainerMapSagaEvents.zoneList = zoneList;
				// Taken from the parent RectTransform's sizeDelta.y, which equals its height only
				// when its anchors do not stretch vertically.
				height = transform.parent.GetComponent<RectTransform> ().sizeDelta.y;

				// load all map
				MapSagaPanelEvents mapSagaPanelEvents = 
		GetComponentInChildren<MapSagaPanelEvents> ();
				// OnLoadMap waits a frame and then calls LoadMap on each map. setMapSaga requires
				// stageList, which is assigned above.
				mapSagaPanelEvents.OnLoadMap ();

				// set all stage of one map
				ScrollMapSagaPanelEvents scrollMapSagaPanelEvents =
		GetComponentInChildren<ScrollMapSagaPanelEvents> ();
				scrollMapSagaPanelEvents.setAllButtonMapStage (
		ContainerMapSagaEvents.stageList,
		ContainerMapSagaEvents.zoneList);

		
				// Each reward named "ticket" queues one hidden ticket popup and resets the
				// spin-wheel video count. It also sets the daily-bonus flag to 1, which the
				// daily-bonus block below needs before it can queue a popup. letSpinButton keeps
				// the button from the last such popup.
				foreach (ItemReward item in rewardlist) {
						if ("ticket".Equals (item.name)) { // ticket
								GameObject panel = (GameObject)Instantiate (
				BundleManager.LoadPrefab("Popup_Ticket_Prefab", "CommonPopup"));
								TicketDialog ticketdialog = 
				panel.GetComponentInChildren<TicketDialog> ();
								letSpinButton = panel.GetComponentInChildren
				<LetSpinButton> ();
								ticketdialog.SetTicketText (int.Parse (item.object_value));
								panel.SetActive (false);
								popupList.Add (panel);
				PlayerPrefs.SetInt("VIDEO_FOR_SPINWHEEL_COUNT_KEY",0);
				PlayerPrefs.SetInt(CommonConfig.CAN_GET_DAILYBONUS_KEY,1);//set ready to get daily bonus
				PlayerPrefs.Save();
						}
				}
		// request ticket for badge
				Singleton<ItemEngine>.instance.retrieveItem 
			(CommonConfig.ITEM_TICKET_NAME,RetrieveItemCallback);

				//refresh ads video
				if(PlayerPrefs.HasKey("TIMESTAMP_FOR_SHOW_ADS_MAP_KEY"))//found timestamp
				{
					//Check Timestamp for show Ads video
					if(Singleton<TrackController>.instance.getTimeStampNow()
					 - PlayerPrefs.GetFloat("TIMESTAMP_FOR_SHOW_ADS_MAP_KEY") 
						> CommonConfig.TIME_REWARD_FOR_PLAYVIDEO)
					{
					// With a stored timestamp, the video panel is requested only after more than
					// TIME_REWARD_FOR_PLAYVIDEO has passed since it.
					showVideoReward(true);
					}
				}
				else
				{
					// Reached only when no timestamp is stored. So once currentStage is at or past
					// DISPLAY_VIDEO_STAGE, one of the two inner branches always requests the
					// panel.
					if(ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_VIDEO_STAGE)
					{
						if(PlayerPrefs.HasKey("COUNT_SAGA_GAMEOVER_KEY") 
						 && PlayerPrefs.GetInt("COUNT_SAGA_GAMEOVER_KEY") > 3 )
						{
							showVideoReward(true);
						}				
						else if(!PlayerPrefs.HasKey("TIMESTAMP_FOR_SHOW_ADS_MAP_KEY"))
						{
							showVideoReward(true);
						}
					}
				}

			
			//refresh help friend
			if(PlayerPrefs.HasKey("TIMESTAMP_FOR_SHOW_HELP_FRIEND_KEY"))//found timestamp
			{
				//Check Timestamp for show help friend
				if(Singleton<TrackController>.instance.getTimeStampNow()
				 - PlayerPrefs.GetFloat("TIMESTAMP_FOR_SHOW_HELP_FRIEND_KEY") 
					> CommonConfig.TIME_FOR_SHOW_HELP_FRIEND)
				{
					// The fetch runs only after TIME_FOR_SHOW_HELP_FRIEND has elapsed.
					// helpFriendListCallback renews the timestamp only when friends are returned,
					// so an empty result lets the next map load fetch again.
					Singleton<StageEngine>.instance.retrieveHelpFriendList (helpFriendListCallback);
				}
			}
			else //not found timestamp
			{
				// The first visit only records the current time, so the first help-friend fetch
				// waits a full interval.
				PlayerPrefs.SetFloat("TIMESTAMP_FOR_SHOW_HELP_FRIEND_KEY",(float)Singleton<TrackController>.instance.getTimeStampNow());
				PlayerPrefs.Save();
			}
				if(PlayerPrefs.HasKey(CommonConfig.CAN_GET_DAILYBONUS_KEY))//found can get daily bonus key
				{
					// The flag is 1 only after a ticket reward set it. It is cleared once the
					// bonus hour is reached, so each setting of the flag counts at most one bonus
					// day.
					if(PlayerPrefs.GetInt(CommonConfig.CAN_GET_DAILYBONUS_KEY)==1)
					{
						System.DateTime timeNow = Singleton<TrackController>.instance.getDateTimeNow();
						
						// Before hourOfDayForRecieve the flag stays 1, and the check repeats on a
						// later map load.
						if(timeNow.Hour >= CommonConfig.hourOfDayForRecieve){
							PlayerPrefs.SetInt(CommonConfig.CAN_GET_DAILYBONUS_KEY,0);
							float timestampToNextWeek = 0;
							// The next-week timestamp is created on first use and afterwards read
							// back from PlayerPrefs.
							if(PlayerPrefs.HasKey(CommonConfig.TIMESTAMP_TO_NEXTWEEK_KEY))
							{
								timestampToNextWeek = PlayerPrefs.GetFloat(CommonConfig.TIMESTAMP_TO_NEXTWEEK_KEY);
							}
							else
							{
								timestampToNextWeek = (float)Singleton<TrackController>.instance.getTimeStampNextWeek();
								PlayerPrefs.SetFloat(CommonConfig.TIMESTAMP_TO_NEXTWEEK_KEY,
								                     timestampToNextWeek);
								PlayerPrefs.Save();
							}
							
							// if today was dayForResert or Timestamp is over set time for next week and set day = 0
							if(Singleton<TrackController>.instance.getDateTimeNow().DayOfWeek == CommonConfig.dayForReset 
							   || Singleton<TrackController>.instance.getTimeStampNow() >= timestampToNextWeek)
							{
								// The streak resets to 0 when today is dayForReset or the stored
								// week boundary has passed, and a new boundary is stored.
								PlayerPrefs.SetFloat(CommonConfig.TIMESTAMP_TO_NEXTWEEK_KEY,
								                     (float)Singleton<TrackController>.instance.getTimeStampNextWeek());
								
								PlayerPrefs.SetInt(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY,0);
								PlayerPrefs.Save();
							}
							
							//add one day everytime
							PlayerPrefs.SetInt(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY,
							                   (PlayerPrefs.HasKey(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY)==false)?1:PlayerPrefs.GetInt(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY)+1);
							PlayerPrefs.Save();
							
							
							// show daily bonus dialog
							if(PlayerPrefs.GetInt(CommonConfig.COUNT_CONTINUE_DAILYBONUS_KEY)<=7)
							{
								// A popup is queued only while the streak is 7 or less. For
								// example, count 6 becomes 7 and queues a popup; count 7 becomes 8
								// and queues none until the next reset.
								var dailyPopup = (GameObject)Instantiate(BundleManager.LoadPrefab("DailyBonus_Prefab","CommonPopup"));
								dailyPopup.SetActive(false);
								popupList.Add(dailyPopup);
							}
							
						}
					}
				}
            // After Next on a won stage, that stage opens by itself under the loading screen, if
            // the map has it open.
            if(!StageEngine.isNeedAutoStart || StageEngine.stage > ScrollMapSagaPanelEvents.currentStage)
            {
                // The comparison is lifted over StageEngine's nullable stage, and the else branch
                // reads its Value.
                LoadingManager.HideLoading();
            }
            else
            {
                StageButton.openStage(StageEngine.stage.Value);
            }
            // Cleared on both branches, so a later map load does not open the stage again.
            StageEngine.isNeedAutoStart = false;
		}

		// Update is called once per frame
		void Update ()
		{
		// Only the head of the queue is shown. It stays active until its GameObject is destroyed,
		// which Unity's null comparison reports; it is then removed, and the next popup is
		// revealed on the following frame.
		if (popupList.Count > 0) {
			if(popupList[0]!=null)
			{
				popupList [0].SetActive (true);
			}
			else
			{
				popupList.RemoveAt(0);
			}
				}
		}
		
		public void helpFriendListCallback (List<HelpFriendInfo> helpFriendInfoList)
		{
			// A null or empty result queues nothing and leaves the timestamp unchanged.
			if (helpFriendInfoList != null && helpFriendInfoList.Count >= 1) {
				
				StageEngine.helpFriendInfoList = helpFriendInfoList;
				GameObject helpFriendPopup = (GameObject)Instantiate(BundleManager.LoadPrefab("Popup_HelpFriend_Prefab","CommonPopup"));
				helpFriendPopup.SetActive (false);
				// The timestamp is renewed only when a popup is queued, which restarts the
				// TIME_FOR_SHOW_HELP_FRIEND wait.
				PlayerPrefs.SetFloat("TIMESTAMP_FOR_SHOW_HELP_FRIEND_KEY",(float)Singleton<TrackController>.instance.getTimeStampNow());
				PlayerPrefs.Save();
				popupList.Add(helpFriendPopup);
			}
		}

		public void RetrieveItemCallback (string itemName, int amount, string error = null)
		{
				if ("ticket".Equals (itemName)) {
						// Requires an active scene object named SpinButton with a
						// SpinButtonOnMapSagaEvents component. The error argument is not checked.
						GameObject rewardButtonObject = GameObject.Find ("SpinButton");
						SpinButtonOnMapSagaEvents rewardButton = rewardButtonObject.GetComponent
				<SpinButtonOnMapSagaEvents> ();
						rewardButton.setBadge (amount);
				}
		}

		private void showVideoReward(bool isshow)
		{
			// Does nothing unless the rewardedVideoZone placement is ready. isshow then shows or
			// hides both the rainbow panel and its canvas.
			if(Advertisement.isReady("rewardedVideoZone"))
			{

				RainbowBehideCanvasPanelEvents rainbowController = rainbowPanel.GetComponent<RainbowBehideCanvasPanelEvents>();
				if(isshow)
				{
					rainbowPanel.Show();

					rainbowController.ShowCanvas(true);
				}
				else
				{		
					rainbowPanel.Hide();
					rainbowController.ShowCanvas(false);
				}
			}
		}
}
