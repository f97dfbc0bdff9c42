/*
 * Facebook login button for the saga map. Awake sets the game mode to saga, hides the button by
 * zero scale and deactivates the option objects. Update restores the button's scale once the SDK
 * reports it is initialized. A successful login from OnClick hides the button again and activates
 * the options. setAllButtonInMap stores the stage, zone and reward lists in
 * ContainerMapSagaEvents, builds the map from them and requests the ticket item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook;
using SmartLocalization;

public class FacebookPlugin : MonoBehaviour
{
    private Button button;
    public UnityEngine.GameObject[] gameobjectOptions;
    public Text debug;

    private Vector3 originScale;
    public bool isShowLog = true;
    private bool isReady = false;

    private void Awake()
    {
        GamePlay.mode = CommonConfig.SAGA_MODE;
        button = GetComponent<Button>();
        originScale = button.transform.localScale;
        // Hidden by scale rather than deactivation, so Update keeps running and can detect
        // initialization.
        button.transform.localScale = Vector2.zero;
        setOptionAction(false);
    }
    // Use this for initialization
    void Start()
    {
    }
    void Update()
    {
        // isReady makes initCallback run only once, on the first frame the SDK is initialized.
        if (FB.IsInitialized && !isReady)
        {
            isReady = true;
            initCallback();
        }
    }

    public void OpenDialog(string dialog)
    {
        // Instantiates the named prefab from the CommonPopup bundle; the returned object is not
        // kept.
        Instantiate(BundleManager.LoadPrefab(dialog, "CommonPopup"));
    }
    public void OnClick()
    {
        FBConnect.CallFBLogin(successLogin);
    }
    private void initCallback()
    {
        button.transform.localScale = originScale;
    }
    private void successLogin()
    {
        button.transform.localScale = Vector2.zero;
        setOptionAction(true);
    }


    private void setOptionAction(bool status)
    {
        // A null array is allowed and simply skipped.
        if (gameobjectOptions == null)
        {
            return;
        }
        foreach (GameObject gb in gameobjectOptions)
        {
            gb.SetActive(status);
        }
    }
    private void setAllButtonInMap(List<Stage> stageList, List<Zone> zoneList, List<Reward> rewardlist)
    {
        ContainerMapSagaEvents.rewardlist = rewardlist;
        ContainerMapSagaEvents.stageList = stageList;
        ContainerMapSagaEvents.zoneList = zoneList;

        // The array order matters: index 1 must carry MapSagaPanelEvents and index 0
        // ScrollMapSagaPanelEvents.
        MapSagaPanelEvents mapSagaPanelEvents = gameobjectOptions[1].GetComponent<MapSagaPanelEvents>();
        mapSagaPanelEvents.OnLoadMap();

        ScrollMapSagaPanelEvents scrollMapSagaPanelEvents = gameobjectOptions[0].GetComponent<ScrollMapSagaPanelEvents>();
        scrollMapSagaPanelEvents.setAllButtonMapStage(ContainerMapSagaEvents.stageList, ContainerMapSagaEvents.zoneList);

        // Requests the ticket item with RetrieveItemCallback as its callback.
        Singleton<ItemEngine>.instance.retrieveItem(CommonConfig.ITEM_TICKET_NAME, new ItemEngine.Callback(RetrieveItemCallback), null);

    }


    public void RetrieveItemCallback(string itemName, int amount, string error = null)
    {

    }
}
