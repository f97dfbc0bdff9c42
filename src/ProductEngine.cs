using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// Keeps the store's product list from the server, keyed by model (gem_20, spin_bonus_2,
/// country_rank ...). Until the list arrives every lookup answers null.
/// </summary>
public class ProductEngine : Singleton<ProductEngine>
{
	private static Dictionary<string, Product> productList = new Dictionary<string, Product> ();

	public void RetrieveProducts ()
	{
		WWWForm form = new WWWForm ();
		string url = CommonConfig.API_URL + "route=game/product";
		StartCoroutine (ServerEngine.PostData (url, form, RetrieveProductsCallbackMethod));
	}

	private void RetrieveProductsCallbackMethod (JSONNode data)
	{
		if (data != null) {
			JSONArray productArray = data ["results"].AsArray;
			if (productArray != null) {
				foreach (JSONNode productObject in productArray) {
					List<Item> items = new List<Item> ();
					foreach (JSONNode itemObject in productObject["items"].AsArray) {
						items.Add (new Item (itemObject ["item_id"].AsInt, itemObject ["name"].Value, string.Empty, itemObject ["amount"].AsInt));
					}
					Product product = new Product (productObject ["product_id"].Value, productObject ["name"].Value, productObject ["model"].Value, productObject ["price"].AsFloat, items);
					productList [product.model] = product;
				}
			}
		}
	}

	public static Product getProduct (string model)
	{
		Product product = null;
		if (model != null) {
			productList.TryGetValue (model, out product);
		}
		return product;
	}

	/// <summary>
	/// The price text of a known model, e.g. "$1.99"; null when the model is unknown.
	/// </summary>
	public static string getLocalPriceFromModel (string model)
	{
		Product product = getProduct (model);
		if (product == null) {
			return null;
		}
		return "$" + product.price.ToString ("0.00", CultureInfo.InvariantCulture);
	}
}
