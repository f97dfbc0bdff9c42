using System.Collections.Generic;

/// <summary>
/// A level-up: the new level's title, its score bonus and the items attached to it.
/// </summary>
public class LevelReward : Reward
{
	public int level_id;
	public string title;
	public int value;
	public float bonus;
	public List<Reward> attachment;
}
