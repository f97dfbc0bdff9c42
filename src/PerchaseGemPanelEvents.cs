/*
 * Sells a gem pack from a sliding panel. A click shows the loading overlay and looks up the
 * product named by itemName. When the product exists and the player is logged in, it creates an
 * order, and on completion the player's items are fetched, loading is hidden and the panel slides
 * out. playMoveIn makes the panel visible before its tween, and the handler added in Start hides
 * the panel only after MoveOut finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerchaseGemPanelEvents : MonoBehaviour {

    private dfPanel _thisPanel;
    public dfSlicedSprite gemItem;
    public dfLabel gemDetail;
    public dfLabel gemCount;
    public dfTweenVector3 MoveIn;
    public dfTweenVector3 MoveOut;
    public bool isMoveIn;
    public string itemName = string.Empty;
    private PaymentEngine payment;
    private Product product;

    // Use this for initialization
    public void Start() {
        _thisPanel = GetComponent<dfPanel>();
        payment = GetComponent<PaymentEngine>();
        MoveOut.TweenCompleted += tween => moveOutDone();
    }

    public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
        LoadingManager.ShowLoading(false);
        product = ProductEngine.getProduct(itemName);
        LogManager.Log(product);
        if (product != null && PlayerInfo.IsLoggedIn) {
            payment.CreateOrder(product, onOrderComplete);
        } else {
            // Without a product or a login nothing is bought, but the overlay must still be
            // hidden.
            LoadingManager.HideLoading();
        }
    }

    public void playMoveIn() {
        _thisPanel.IsVisible = true;
        MoveIn.Play();
        isMoveIn = true;
    }

    public void playMoveOut() {
        MoveOut.Play();
        isMoveIn = false;
    }

    public void moveOutDone() {
        _thisPanel.IsVisible = false;
    }

    void onOrderComplete() {
        Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, showMyItem);
    }

    void showMyItem(Dictionary<string, int> itemList) {
        LoadingManager.HideLoading();
        playMoveOut();
    }
}
