/*
 * Data holder for one item message; the constructor copies each argument into the public field of
 * the same name, and sec_left, passed as a float, is stored widened to a double.
 */
using System.Collections;

public class ItemMessageInfo {
	public string avatar;
	public int message_id;
	public string message;
	public string detail;
	public string item_name;
	public int amount;
	public int status;
	public double sec_left;
	public ArrayList images;

	public ItemMessageInfo(string avatar,  int message_id,  string message, string detail, string item_name, int amount, int status, float sec_left, ArrayList images)
	{
		this.avatar = avatar;
		this.message_id = message_id;
		this.message = message;
		this.detail = detail;
		this.item_name = item_name;
		this.amount = amount;
		this.status = status;
		this.sec_left = sec_left;
		this.images = images;
	}
}
