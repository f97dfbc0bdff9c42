/*
 * Tab button for one ranking type. Start finds the engine and container by tag, wires the
 * share-link callback and, when the type needs a product, asks ItemEngine whether it is owned. A
 * click sets the global type, clears the container, then loads the ranking or asks about ownership
 * again. Update highlights the tab that matches RankingEngine.rankingType.
 */
using UnityEngine;
using SimpleJSON;

public class RankingButton : MonoBehaviour
{
    public int rankingType;

    private dfButton _button;
    private dfPanel _notOwnPanel;
    private RankingEngine _rankingEngine;
    private RankingContainer _rankingContainer;
    private btnFacebookEvent _facebookButton;

    private string product_model;

    public bool isAccessible;
    /// <summary>
    /// Set only by a click, so the check from Start just records ownership, while a click's check
    /// also loads the ranking or shows the locked panel.
    /// </summary>
    private bool isRequest;

    public void Start()
    {
        _button = GetComponent<dfButton>();
        _rankingEngine = GameObject.FindGameObjectWithTag("Engine").GetComponent<RankingEngine>();
        _rankingContainer = GameObject.FindGameObjectWithTag("RankingContainer").GetComponent<RankingContainer>();
        _notOwnPanel = GetComponentInChildren<dfPanel>();
        _facebookButton = GetComponentInChildren<btnFacebookEvent>();

        if (_facebookButton != null)
        {
            _facebookButton.doneShareLinkCallback = OnShareLinkDone;
        }

        product_model = CommonConfig.ITEM_RANK_DICTIONARY[rankingType];

        // A null or empty product name means the ranking needs no purchase.
        if (string.IsNullOrEmpty(product_model))
            isAccessible = true;

        if (!isAccessible)
        {

           requestToGetRanking();
        }

        LogManager.Log("Is Access " + isAccessible);

    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Clearing loading and noResult hides the Loading label before the switch.
        _rankingEngine.loading = false;
        RankingEngine.rankingType = rankingType;
        RankingEngine.noResult = false;
        _rankingContainer.removeControl();

        if (isAccessible)
        {
            if (_notOwnPanel)
                _notOwnPanel.IsVisible = false;

            show();
        }
        else
        {
            isRequest = true;
            requestToGetRanking();
        }
    }

    /// <summary>
    /// Losing focus stops coroutines on ItemEngine, the ranking engine and the container.
    /// </summary>
    public void OnLeaveFocus(dfControl control, dfFocusEventArgs args) {
        Singleton<ItemEngine>.instance.StopAllCoroutines();
        _rankingEngine.StopAllCoroutines();
        _rankingContainer.StopAllCoroutines();
    }

    public void requestToGetRanking()
    {
        Singleton<ItemEngine>.instance.retrieveItem(product_model, checkAccessibility);
    }

    public void checkAccessibility(string itemName, int amount, string error = null)
    {
        if (amount > 0)
        {
            isAccessible = true;
            _notOwnPanel.IsVisible = false;

            if (isRequest)
            {
                show();
            }
        }
        else
        {
            if (isRequest)
            {
                _notOwnPanel.IsVisible = true;
            }
        }
    }

    public void show()
    {
        _rankingContainer.callAPI(rankingType);
    }

    void Update()
    {
        // Each button compares itself to the static type, so only the tab whose type matches shows
        // as pressed.
        if (RankingEngine.rankingType == rankingType)
        {
            _button.State = dfButton.ButtonState.Pressed;
        }
        else
        {
            _button.State = dfButton.ButtonState.Default;
        }
    }

    private void OnShareLinkDone(JSONNode data)
    {
        int error = data["error"].AsInt;
        string message = data["message"].Value;

        LogManager.Log("OnShareLinkDone " + error + " : " + message);

        // A nonzero error shows the server message; on success, ownership is checked again, which
        // unlocks the ranking once the item is owned.
        if (error != 0)
        {
            LogManager.Log("failed to get reward");
            AndroidMessage.Create("Error", message);
        }
        else
        {
            LogManager.Log("success to get reward");
            LogManager.Log("OnShareLinkDone " + error + " : " + message);
            requestToGetRanking();
        }
        LoadingManager.HideLoading();
    }
}
