/*
 * Starts a level from the store screen on click. A click bundles the chosen gem spend and, in saga
 * mode, one heart into a use-item request. Its callback fetches the stage when needed, and
 * LoadLevel then tracks the play and opens the Gameplay scene. When a heart is spent, a heart
 * sprite first flies from the heart panel to the button, and the loading screen appears only if
 * the request is still pending after that. Saga players with no hearts get a shop popup instead.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class btnStoreStart : MonoBehaviour
{

    
    /// <summary>
    /// True from sending a use-item request until useItemComplete runs.
    /// </summary>
    private bool isLoad = false;
    /// <summary>
    /// Set when the heart flight starts and never cleared in this class, so after a heart is spent
    /// the button ignores clicks for the object's lifetime.
    /// </summary>
    private bool isClicked;
    /// <summary>
    /// Copied from HeartPanel.shouldShowPackage on every click; it picks between the package path
    /// and the plain shop.
    /// </summary>
    public bool shouldShowPack= false;//Khởi tạo bằng false
    private int getPopup_package_bunddle;
    private dfButton startButton;
	public dfPanel heartPanelObject;
	private HeartPanel heartPanel;
    
    
    public void Awake()
    {
        startButton = GetComponent<dfButton>();
		heartPanel = heartPanelObject.GetComponent<HeartPanel>();
		
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {

        shouldShowPack = HeartPanel.shouldShowPackage;
        
        // Item.GemsAmount holds the summed price of the items picked in the item popup, sent as
        // the gem spend.
        if (Item.GemsAmount > 0)
        {
            //update item use list for usitemrequest from item bomb count
            
            int itemBombCount = Item.GemsAmount; 
            Singleton<PlayerInfo>.instance.useItemList["gem"] = itemBombCount;
        }
        // While a load or the heart's flight is pending every click is ignored, including the shop
        // paths.
        if (isLoad == false && !isClicked)
        {
			
			
			// Saga with a limited, non-empty heart supply spends exactly one heart; any old entry
			// is removed first so the list ends with heart set to 1.
			if(GamePlay.mode == CommonConfig.SAGA_MODE && !Singleton<HeartEngine>.instance.HasUnlimitedHeart && Singleton<HeartEngine>.instance.HeartCount > 0){
				Singleton<PlayerInfo>.instance.useItemList.Remove("heart");
				Singleton<PlayerInfo>.instance.useItemList.Add("heart",1);
				Singleton<ItemEngine>.instance.useItem(Singleton<PlayerInfo>.instance.useItemList, useItemComplete);	
				isLoad = true;
				//hieu ung vao game thi bot heart
                if (PlayerPrefs.HasKey("USE_HEART_COUNT"))
                {
                    // Running count of hearts spent this way, starting at 1 when the key is
                    // absent.
                    PlayerPrefs.SetInt("USE_HEART_COUNT", PlayerPrefs.GetInt("USE_HEART_COUNT") + 1);
                }

                else
                {
                    PlayerPrefs.SetInt("USE_HEART_COUNT", 1);
                }
                PlayerPrefs.Save();
				// The loading screen waits for the animation; startLoadLevel shows it only while the
				// request is unanswered, and isClicked keeps later clicks out.
				showHeartEffect();
				return;
			}
			else if (GamePlay.mode != CommonConfig.SAGA_MODE || Singleton<HeartEngine>.instance.HasUnlimitedHeart)
			{
				// Non-saga modes and unlimited hearts need no heart, so the loading screen shows
				// at once rather than after an animation.
				Singleton<ItemEngine>.instance.useItem(Singleton<PlayerInfo>.instance.useItemList, useItemComplete);
                isLoad = true;
                LoadingManager.ShowLoading(false);
                
				
				
			}else if (GamePlay.mode == CommonConfig.SAGA_MODE && !Singleton<HeartEngine>.instance.HasUnlimitedHeart && Singleton<HeartEngine>.instance.HeartCount <= 0 && shouldShowPack)
            {

                // Out of hearts with the package flag set: count this shop visit and clear the
                // flag, so the next empty-heart click falls to the plain shop branch.
                PlayerPrefs.SetInt("COUNT_HEART_SHOP", PlayerPrefs.GetInt("COUNT_HEART_SHOP") + 1);
                PlayerPrefs.Save();
                HeartPanel.shouldShowPackage = false;

                if (TrackController.IS_FUSEBOX_START_SESSION)
                {
                    // Both thresholds are remote parameters parsed as integers. With a moment of 3
                    // and a max of 2, the fourth visit shows the bundle, raises the popup count to
                    // 1 and resets visits to 0. Without the session flag no popup opens on this
                    // path.
                    if (PlayerPrefs.GetInt("COUNT_HEART_SHOP") > int.Parse(Singleton<TrackController>.instance.parameterValue[TrackController.IAP_DISCOUNT_MOMENT])
                        && PlayerPrefs.GetInt("COUNT_CHECK_POPUP_PACKAGE_BUDDLE") < int.Parse(Singleton<TrackController>.instance.parameterValue[TrackController.IAP_DISCOUNT_MAX_POPUP]))
                    {
                        getPopup_package_bunddle = PlayerPrefs.GetInt("COUNT_CHECK_POPUP_PACKAGE_BUDDLE");
                        getPopup_package_bunddle++;
                        PlayerPrefs.SetInt("COUNT_CHECK_POPUP_PACKAGE_BUDDLE", getPopup_package_bunddle);
                        PlayerPrefs.Save();
                        PlayerPrefs.SetInt("COUNT_HEART_SHOP", 0);
                        PlayerPrefs.Save();
                        Instantiate(BundleManager.LoadPrefab("Popup_FirstPurchaseBundle_Prefab", "CommonPopup"));
                       
                    }
                    else
                    {


                        Instantiate(BundleManager.LoadPrefab("Popup_HeartShopV2_Prefab", "CommonPopup"));


                    }

                    PlayerPrefs.SetInt("Out of Hearts", !PlayerPrefs.HasKey("Out of Hearts") ? 1 : PlayerPrefs.GetInt("Out of Hearts") + 1);
                    PlayerPrefs.Save();
                }

            }
            else
            {
                // Remaining case: saga, limited hearts, none left, package flag clear.
                Instantiate(BundleManager.LoadPrefab("Popup_HeartShopV2_Prefab", "CommonPopup"));
                return;
            }
			
			
        }
	}

    private void useItemComplete(bool iscomplete)
    {
        // Cleared before branching so that, after a failed request, clicks on the non-heart paths
        // can send again.
        isLoad = false;
		
        if (GamePlay.mode == CommonConfig.SAGA_MODE && iscomplete)
        {
            // Saga needs the stage data before LoadLevel runs, so LoadLevel is passed as the
            // retrieve callback.
            Singleton<StageEngine>.instance.retrieveStage(StageEngine.stage.Value, LoadLevel);
            
        }
        else if (iscomplete){
            
            LoadLevel();
			
        }
		else
        {
            // On a failed request only the loading screen is removed; the level does not start.
            LoadingManager.HideLoading();
        }
		
    }

	private void showHeartEffect()
	{
		if(!isClicked)
		{
			isClicked = true;
			// Shows the panel one heart lower before the request is answered.
			heartPanel.setHeartAvailable(Singleton<HeartEngine>.instance.HeartCount - 1);
            // With heartStorage 5 and 3 hearts, the sprite starts at heartArray[2]; when the
            // remaining count is at or above heartStorage it starts at the time label instead.
            if (Singleton<HeartEngine>.instance.HeartCount - 1 >= HeartPanel.heartStorage)
				heartPanel.heartMove.transform.position = heartPanel.timeLabel.transform.position;
            else
				heartPanel.heartMove.transform.position = heartPanel.heartArray[Singleton<HeartEngine>.instance.HeartCount - 1].transform.position;
			
			heartPanel.heartMove.IsVisible = true;
			// iTween moves the sprite in 0.7 s to just left of and above the button, then calls
			// OnCompleteTween on this object with the sprite as argument.
			Hashtable ht = new Hashtable();
			ht.Add("x",startButton.transform.position.x - 0.05f);
			ht.Add("y",startButton.transform.position.y + 0.04f);
			ht.Add("time",0.7f);
			ht.Add("easetype","easeInCubic");
			ht.Add("oncomplete","OnCompleteTween");
			ht.Add("oncompleteparams",heartPanel.heartMove.gameObject);
			ht.Add("oncompletetarget",gameObject);
			iTween.MoveTo(heartPanel.heartMove.gameObject,ht);
			
		}
	}

	private void OnCompleteTween(GameObject heartObject){
	    // Removes the flown heart sprite and spawns the heart particle at the button on the
	    // Particle layer before the delayed loading check.
	    Destroy(heartObject);
		GameObject showEffect = Instantiate(BundleManager.LoadPrefab("Effect_heart","CommonEffect"), startButton.transform.position, transform.rotation) as GameObject;
        ParticleSystem effectParticle =showEffect.GetComponent<ParticleSystem>();
        effectParticle.renderer.sortingLayerName = "Particle";

        Actuator.setParticleSortingLayer(showEffect);
		StartCoroutine(startLoadLevel());
	}

    private IEnumerator startLoadLevel()
    {
        //chờ 0.5s trước khi gửi yêu cầu
        yield return new WaitForSeconds(0.5f);
        // If useItemComplete already ran, isLoad is false and the loading screen stays hidden.
        if (isLoad)
            LoadingManager.ShowLoading(false);
    }

    private void LoadLevel()
    {
        
        if (GamePlay.mode == CommonConfig.SAGA_MODE)
        {
            Singleton<TrackController>.instance.sendEvent("Mode played", "Mode", "saga");
            // Per-item purchase tracking runs only when the use list has more than one entry.
            if (Singleton<PlayerInfo>.instance.useItemList.Count > 1)
            {
                
                Singleton<TrackController>.instance.useItemList = Singleton<PlayerInfo>.instance.useItemList;
                foreach (string item_name in TrackController.ITEM_LIST_NAME)
                {
                    if (Singleton<TrackController>.instance.useItemList.ContainsKey(item_name))
                    {
                        // Each used tracked item bumps a per-stage counter keyed by item name,
                        // bought and the formatted stage id, starting at 1, and reports the new
                        // total.
                        PlayerPrefs.SetInt(item_name+" bought"+Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()), !PlayerPrefs.HasKey(item_name + " bought" + Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString())) ? 1 : PlayerPrefs.GetInt(item_name + " bought" + Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString())) + 1);
                        PlayerPrefs.Save();
                        Singleton<TrackController>.instance.sendEvent(item_name + " bought","Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()), "Total",PlayerPrefs.GetInt(item_name + " bought" + Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString())));
                    
                        // This flag reads a key built from the raw stage value, not the formatted
                        // id.
                        if (PlayerPrefs.HasKey(item_name + " boughtFailed or not" + StageEngine.stage.Value.ToString()))
                        {
                            Singleton<TrackController>.instance.sendEvent(item_name + " bought", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()), "Failed or not", 1);
                        }
                        else
                        {
                            Singleton<TrackController>.instance.sendEvent(item_name + " bought", "Stage ID", Singleton<TrackController>.instance.convertIDFormat(StageEngine.stage.Value.ToString()), "Failed or not", 0);
                        }
                    }
                }
                
                
             }
            // A locked stage does not load; the loading screen is hidden instead.
            if (StageEngine.isUnlock)
            {
                // In the first session, each mapped stage's step event is sent once, with the
                // seconds since the first timestamp, and then its key is stored.
                if (TrackController.IS_FUSEBOX_START_SESSION && Singleton<TrackController>.instance.getSessionCount() == 1
                    && Singleton<TrackController>.instance.eventStageStartClickDictionary.ContainsKey(StageEngine.stage.Value)
                    && !PlayerPrefs.HasKey(Singleton<TrackController>.instance.eventStageStartClickDictionary[StageEngine.stage.Value]))
                {
                    Singleton<TrackController>.instance.sendEvent("First session","Steps", Singleton<TrackController>.instance.eventStageStartClickDictionary[StageEngine.stage.Value], "Time spent", (float)(Singleton<TrackController>.instance.getTimeStampNow() - Singleton<TrackController>.instance.timeStampAtFirstTime));
                    PlayerPrefs.SetInt(Singleton<TrackController>.instance.eventStageStartClickDictionary[StageEngine.stage.Value], 1);
                    PlayerPrefs.Save();
                }
                Application.LoadLevel("Gameplay");
            }
            else
                LoadingManager.HideLoading();
        }
        else
        {
            // Endless and survival are tracked by name; every non-saga mode clears stage info
            // before loading Gameplay.
            if (GamePlay.mode == CommonConfig.ENDLESS_MODE)
            {
                Singleton<TrackController>.instance.sendEvent("Mode played", "Mode", "endless");
            }
            else if (GamePlay.mode == CommonConfig.SURVIVAL_MODE)
            {
                Singleton<TrackController>.instance.sendEvent("Mode played", "Mode", "survival");
            }
            Singleton<StageEngine>.instance.ClearStageInfo();
            Application.LoadLevel("Gameplay");
        }
    }
}
