/// <summary>
/// Plain data for a player: fb_id, customer id, names, avatar, and a score that defaults to 0 in
/// the full constructor.
/// </summary>
public class Player
{
	public string fb_id;

	public int customerId;

	public string first_name;

	public string last_name;

	public int score;

	public string avatar;

	public Player()
	{
	}

	public Player(string fb_id, int customer_id, string first_name, string last_name, string avatar, int score = 0)
	{
		this.fb_id = fb_id;
		this.customerId = customer_id;
		this.first_name = first_name;
		this.last_name = last_name;
		this.score = score;
		this.avatar = avatar;
	}
}
