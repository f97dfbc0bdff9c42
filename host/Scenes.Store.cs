// The store's part of the scene list: the gem shop (the popup that opens when gems run short), the
// discount and first-purchase bundles, and the buy button on the locked paid ranking tabs.
using UnityEngine;

public static partial class Scenes
{
	static partial void Store()
	{
		Prefab("Popup_GemError_Prefab", root => {
			var shop = Child(root, "PopUpStoreContainerEvents", typeof(dfPanel), typeof(PopUpStoreContainerEvents));
			GemPack(shop, "gem_20", "$1.99");
			GemPack(shop, "gem_55", "$4.99");
			GemPack(shop, "gem_120", "$9.99");
			Closer(root);
		});
		foreach (var name in new[] { "Popup_DiscountBundle_Prefab", "Popup_FirstPurchaseBundle_Prefab" })
			Prefab(name, root => {
				var panel = Child(root, "ContainerDiscountEvents", typeof(dfPanel), typeof(ContainerDiscountEvents));
				var buy = Child(panel, "ButtonBuyDiscount", typeof(dfButton), typeof(PaymentEngine), typeof(ButtonBuyDiscount)).GetComponent<ButtonBuyDiscount>();
				buy.product_model = "discount_bundle";
				panel.GetComponent<ContainerDiscountEvents>().buttonEvent = buy;
				Price(Child(panel, "DiscountPrice", typeof(dfLabel), typeof(DiscountPrice), typeof(ProductPrice)), "discount_bundle", "$2.99");
			});
		// The paid tabs (country, world) of the ranking popup: a buy button on each tab's locked panel.
		Prefab("Popup_Ranking_Prefab", root => {
			foreach (var tab in root.GetComponentsInChildren<RankingButton>(true))
			{
				if (tab.rankingType != 2 && tab.rankingType != 3) continue;
				if (tab.GetComponent<PaymentEngine>() == null) tab.gameObject.AddComponent<PaymentEngine>();
				var locked = tab.GetComponentInChildren<dfPanel>(true);
				Child(locked != null ? locked.gameObject : Child(tab.gameObject, "Lock", typeof(dfPanel)), "PaymentRanking", typeof(dfButton), typeof(PaymentRanking)).GetComponent<dfButton>().Text = "Buy";
			}
		});
	}

	/// <summary>A gem pack button named after its model, with its gem count and price labels.</summary>
	static void GemPack(GameObject shop, string model, string defaultPrice)
	{
		var pack = Child(shop, model, typeof(dfButton), typeof(PaymentEngine), typeof(btnBuyGem));
		var buy = pack.GetComponent<btnBuyGem>();
		buy.product_model = model;
		buy.lbGem = Child(pack, "lbGem", typeof(dfLabel)).GetComponent<dfLabel>();
		buy.lbPrice = Price(Child(pack, "price", typeof(dfLabel), typeof(ProductPrice)), model, defaultPrice);
	}

	static dfLabel Price(GameObject label, string model, string defaultPrice)
	{
		var price = label.GetComponent<ProductPrice>();
		price.productModel = model;
		price.defaultPrice = defaultPrice;
		return label.GetComponent<dfLabel>();
	}
}
