/// <summary>
/// An achievement granted by the server; title names the animal it unlocks.
/// </summary>
public class AchievementReward : Reward
{
	public string achievement_id;
	public string title;
	public string description;
	public string image;

	public AchievementReward(string object_name, string object_value, string achievement_id, string title, string description, string image)
	{
		this.object_name = object_name;
		this.object_value = object_value;
		this.achievement_id = achievement_id;
		this.title = title;
		this.description = description;
		this.image = image;
	}
}
