/*
 * Buy button for a locked ranking type. A click shows loading and asks ItemEngine about the
 * product mapped to the grandparent RankingButton's type. The reply logs a productViewed event
 * when DeltaDNA events are on, then creates a payment order. On order success, show unlocks and
 * reloads the ranking.
 */
using UnityEngine;

public class PaymentRanking : MonoBehaviour
{
    private dfPanel _noOwnPanel;
    private PaymentEngine paymentEngine;
    private RankingEngine _ranking;
    private RankingButton _rankingButton;
    private RankingContainer _rankingContainer;
    private Product product;
    private string product_model;

    public void Start()
    {
        _ranking = GameObject.FindGameObjectWithTag("Engine").GetComponent<RankingEngine>();
        _rankingContainer = GameObject.FindGameObjectWithTag(("RankingContainer")).GetComponent<RankingContainer>();

        // The RankingButton and PaymentEngine sit on the grandparent object and the dfPanel on the
        // parent, so this hierarchy must stay as it is.
        _rankingButton = this.gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<RankingButton>();
        paymentEngine = this.gameObject.transform.parent.gameObject.transform.parent.gameObject.GetComponent<PaymentEngine>();

        product_model = CommonConfig.ITEM_RANK_DICTIONARY[_rankingButton.rankingType];

        _noOwnPanel = this.gameObject.transform.parent.gameObject.GetComponent<dfPanel>();

        LogManager.Log("Payment " + paymentEngine);
        LogManager.Log("Own " + _noOwnPanel);
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent)
    {
        mouseEvent.Use();
        LoadingManager.ShowLoading(false);

        Singleton<ItemEngine>.instance.retrieveItem(product_model, checkAccessibility);

    }

    /// <summary>
    /// The item name, amount and error are ignored: the order is created whatever amount is owned.
    /// </summary>
    public void checkAccessibility(string itemName, int amount, string error = null)
    {
        product = ProductEngine.getProduct(product_model);

        if(Config.DELTA_DNA_EVENT) {
            // userLevel is sent as 0 when LevelInfo has no level yet.
            int user_level = 0;
            if(Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey("level"))
				user_level = Singleton<PlayerInfo>.instance.LevelInfo["level"];

            var eventParam = new DeltaDNA.EventBuilder()
                .AddParam("clientVersion", BundleVersionBindings.BundleVersion)
                .AddParam("userLevel", user_level)
				.AddParam("viewedProductName", product.name)
				.AddParam("viewedProductID" , product.productId);

            Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam("productViewed", eventParam);
        }

        paymentEngine.CreateOrder(product, show);
    }


    /// <summary>
    /// Hides the not-owned panel, marks the button accessible and sets the global ranking type. It
    /// stops the ranking engine's coroutines before clearing the container and calling the API, so
    /// an earlier load does not keep adding rows.
    /// </summary>
    public void show()
    {
        LogManager.Log("Pay Call Show " + _rankingButton.rankingType);
        _noOwnPanel.IsVisible = false;
        _rankingButton.isAccessible = true;
        RankingEngine.rankingType = _rankingButton.rankingType;
        RankingEngine.noResult = false;
        _ranking.StopAllCoroutines();
        _rankingContainer.removeControl();
        _rankingContainer.callAPI(_rankingButton.rankingType);
        LoadingManager.HideLoading();

    }


}
