/// <summary>
/// A friend stuck on a stage who asked for help, as the help friend list reply gives it.
/// </summary>
public class HelpFriendInfo
{
	public string customer_id;
	public string fb_id;
	public string name;
	public string stage_id;
	public string star;
	public string duration;
	public string image;
	public string level;
	public string item_name;

	public HelpFriendInfo(string customer_id, string fb_id, string name, string stage_id, string star, string duration, string image, string level, string item_name)
	{
		this.customer_id = customer_id;
		this.fb_id = fb_id;
		this.name = name;
		this.stage_id = stage_id;
		this.star = star;
		this.duration = duration;
		this.image = image;
		this.level = level;
		this.item_name = item_name;
	}
}
