using System.Collections.Generic;

/// <summary>
/// A saga stage from the stage list reply: its zone, whether it was played (hasStage), its stars,
/// the player shown on it (null when none) and the friends who reached it.
/// </summary>
public class Stage
{
	public int stage_id;
	public int zone_id;
	public string description;
	public bool hasStage;
	public int star;
	public Player player;
	public List<Player> friends;

	public Stage(int stage_id, int zone_id, string description, bool hasStage, int star, Player player, List<Player> friends)
	{
		this.stage_id = stage_id;
		this.zone_id = zone_id;
		this.description = description;
		this.hasStage = hasStage;
		this.star = star;
		this.player = player;
		this.friends = friends;
	}
}
