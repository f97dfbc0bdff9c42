/*
 * Sets a dfLabel's text to prefix plus ProductEngine's local price for productModel, and uses
 * defaultPrice when that lookup returns null.
 */
using UnityEngine;

public class ProductPrice : MonoBehaviour
{
	public string defaultPrice;

	public string productModel;

	public string prefix;

	private dfLabel priceLabel;

	private void Awake()
	{
		this.priceLabel = base.GetComponent<dfLabel>();
	}

	private void Start()
	{
		if (ProductEngine.getLocalPriceFromModel(this.productModel) != null)
		{
			this.priceLabel.Text = this.prefix + ProductEngine.getLocalPriceFromModel(this.productModel);
		}
		else
		{
			this.priceLabel.Text = this.prefix + this.defaultPrice;
		}
	}
}
