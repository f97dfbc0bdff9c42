/*
 * Buys the gem product named by product_model; Start shows how many gems it holds. A click
 * destroys every Background-tagged object, may record a product-viewed analytics event, then opens
 * an order through the sibling PaymentEngine. When the order completes, the item list is fetched
 * again and an open item dialog is rebuilt. The loading overlay shown on click is hidden at once
 * when there is no product or no login, otherwise only after that fetch returns.
 */
using UnityEngine;
using System.Collections.Generic;


public class btnBuyGem : MonoBehaviour {
    private dfButton _button;
    private Amount amount;
    private Product product;
    private PaymentEngine payment;
    public string product_model;
    public bool useItemAfterBought = false;
    private dfScrollPanel _scrollPanel;
    private ScrollMapSagaPanelEvents _ss;
    public dfLabel lbPrice;
    public dfLabel lbGem;

    void Start() {
        _button = GetComponent<dfButton>();
        payment = GetComponent<PaymentEngine>();
        product = ProductEngine.getProduct(product_model);

        if (product != null && PlayerInfo.IsLoggedIn) {
            // If several entries are named "gem", the last one's amount stays on the label.
            foreach(Item item in product.items){
                if(item.itemName == "gem"){
                    lbGem.Text = item.itemAmount.ToString();
                }
            }
        }
    }

    public void toggleVisible() {
        _button.IsVisible = !_button.IsVisible;
    }

    // Defines what happens when the button is clicked.
    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        LoadingManager.ShowLoading(false);
        // The product is looked up again on each click instead of reusing the one from Start.
        product = ProductEngine.getProduct(product_model);
        LogManager.Log(product);
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Background");
        foreach (GameObject obj in objs) {
            Destroy(obj);
        }

        if (Config.DELTA_DNA_EVENT == true && product != null) {
                        int level = 0;
                        // The player level defaults to 0 when LevelInfo has no "level" entry.
                        if (Singleton<PlayerInfo>.instance.LevelInfo.ContainsKey ("level")) {
                            level = (int)Singleton<PlayerInfo>.instance.LevelInfo ["level"];
                        }
                        DeltaDNA.EventBuilder e1 = new DeltaDNA.EventBuilder ().AddParam ("clientVersion", BundleVersionBindings.BundleVersion)
                            .AddParam ("userLevel", level)
                            .AddParam ("viewedProductName", product.name)
                            .AddParam ("viewedProductID", product.productId);
                        Singleton<TrackController>.instance.deltaDANSendEventNameAndeParam ("productViewed", e1);
                }

        if (product != null && PlayerInfo.IsLoggedIn) {
            payment.CreateOrder(product, onOrderComplete);
        }else {
            LoadingManager.HideLoading();
        }
    }

    private void onOrderComplete() {
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, showMyItem);
    }

    /// <summary>
    /// The fetched item list is not read. This method only closes the loading overlay and rebuilds
    /// the dialog when a popup is open.
    /// </summary>
    private void showMyItem(Dictionary<string, int> itemList) {
        LoadingManager.HideLoading();

        if (PopupItem.instance != null)
        {
            PopupItem.instance.GetComponentInChildren<ItemDialog>().initItemDialog();
        }
    }
}
