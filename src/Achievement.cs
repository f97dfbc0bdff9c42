/*
 * Plain data holder for one achievement row; the constructor copies each argument into its field,
 * and AchievementEngine builds these from server JSON.
 */
using UnityEngine;

public class Achievement
{
	public string achievement_id;
	public string title;
	public string description;
    public string image;
	public bool hasUnlock;
    public Achievement(string achievement_id, string title, string description, string image, bool hasUnlock)
	{
		this.achievement_id = achievement_id;
        this.title = title;
        this.description = description;
        this.image = image;
        this.hasUnlock = hasUnlock;
	}
}
