using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Buy button of the discount bundle popup: names the stage's popular items and buys the bundle
/// product through the store, then refreshes the item dialog.
/// </summary>
public class ButtonBuyDiscount : MonoBehaviour {
	public string product_model;
	public dfLabel itemNameLabel;
	private PaymentEngine payment;

	public void Awake() {
		payment = GetComponent<PaymentEngine>();
	}

	public void initData(List<ItemPopular> itemPopularList) {
		List<string> names = new List<string>();
		if (itemPopularList != null) {
			foreach (ItemPopular item in itemPopularList) {
				names.Add(TrackController.UppercaseFirst(item.name));
			}
		}
		itemNameLabel.Text = string.Join(" + ", names.ToArray());
		// ItemDialog leaves the loading overlay shown when it opens this popup.
		LoadingManager.HideLoading();
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		Product product = ProductEngine.getProduct(product_model);
		if (product != null && PlayerInfo.IsLoggedIn) {
			LoadingManager.ShowLoading(false);
			payment.CreateOrder(product, onOrderComplete);
		}
	}

	private void onOrderComplete() {
		Singleton<ItemEngine>.instance.retrieveItem(string.Empty, null, showMyItem);
	}

	private void showMyItem(Dictionary<string, int> itemList) {
		LoadingManager.HideLoading();
		if (PopupItem.instance != null) {
			PopupItem.instance.GetComponentInChildren<ItemDialog>().initItemDialog();
		}
		Destroy(transform.root.gameObject);
	}
}
