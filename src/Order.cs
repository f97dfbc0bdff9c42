/// <summary>
/// Stores the order id and request id returned by checkout; PaymentEngine posts the request id back
/// after the store purchase.
/// </summary>
public class Order
{
	public enum PaymentStatus
	{
		initiated = 1,
		completed,
		failed
	}

	public int order_id;

	public string request_id;

	public Order(int order_id, string request_id)
	{
		this.order_id = order_id;
		this.request_id = request_id;
	}
}
