/*
 * On start, decides whether to spawn the item tutorial prefab. In saga mode on a stage with an
 * item tutorial, it spawns the prefab the first time that stage's tutorial key is missing.
 * Otherwise it spawns it as a gift when no gift key is stored and the map stage has reached the
 * lucky-draw threshold. Other stages get only the gift path, and hide the pointer once the gift
 * key exists.
 */
using UnityEngine;

public class GameTutorialMode : MonoBehaviour {
	public GameObject pointer;
	public GameObject startButton;
	public GameObject giftButton;

	public bool haveGift;

	void Start () {
		if(GamePlay.mode == CommonConfig.SAGA_MODE && CommonConfig.TUTORIAL_STAGE_ITEM.ContainsKey(StageEngine.stage.Value)){
			if(! PlayerPrefs.HasKey("Tutorial_Stage_"+StageEngine.stage.Value)){
				Instantiate(BundleManager.LoadPrefab("Item_Tutorial_Prefab", "CommonBase/Tutorial"));
			} else if(! PlayerPrefs.HasKey(CommonConfig.GIFT_KEY) && ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_LUCKY_STAGE){
				// Both gift paths reset LuckyDraw to LUCKY_DRAW_GAME_PLAY_COUNT and set haveGift.
				PlayerPrefs.SetInt("LuckyDraw", CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT);
				Instantiate(BundleManager.LoadPrefab("Item_Tutorial_Prefab", "CommonBase/Tutorial"));
				haveGift = true;
			}

		} else {
			
			if(! PlayerPrefs.HasKey(CommonConfig.GIFT_KEY)){
				if(ScrollMapSagaPanelEvents.currentStage >= CommonConfig.DISPLAY_LUCKY_STAGE){
					PlayerPrefs.SetInt("LuckyDraw", CommonConfig.LUCKY_DRAW_GAME_PLAY_COUNT);
					Instantiate(BundleManager.LoadPrefab("Item_Tutorial_Prefab", "CommonBase/Tutorial"));
					haveGift = true;
				}
				
			} else {
				pointer.SetActive(false);
			} 
		}
		
	}
}
