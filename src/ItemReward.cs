/// <summary>
/// An item granted by the server; amount is object_value as a number.
/// </summary>
public class ItemReward : Reward
{
	public int item_id;
	public string name;
	public string type;
	public int amount;
	public string image;
}
