/// <summary>
/// Plain data for one leaderboard row: customer id, display name, image, best score and rank.
/// </summary>
public class Ranking
{
	public int id;

	public string name;

	public string image;

	public int score;

	public int rank;

	public Ranking(int id, string name, string image, int score, int rank)
	{
		this.id = id;
		this.name = name;
		this.image = image;
		this.score = score;
		this.rank = rank;
	}
}
