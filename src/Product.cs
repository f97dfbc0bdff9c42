/*
 * Data for a product on sale: store product id, display name, the model posted at checkout, the
 * price logged in USD and a list of items.
 */
using System.Collections.Generic;

public class Product
{
	public string productId;

	public string name;

	public string model;

	public float price;

	public List<Item> items;

	public Product(string productId, string name, string model, float price, List<Item> items)
	{
		this.productId = productId;
		this.name = name;
		this.model = model;
		this.price = price;
		this.items = items;
	}
}
