/// <summary>
/// Holds one friend's ranking row for a stage; sec_left is the send cooldown in seconds, taken as
/// an int and stored as a float so it can be counted down.
/// </summary>
public class StageRanking{

	public string fb_id;
	public string name;
    public int stage_id;
	public int star;
	public string image;
	public float sec_left;
	public int level;

	public StageRanking(string fb_id, string name, int stage_id, int star, string image, int sec_left,int level){
		this.fb_id = fb_id;
		this.name = name;
		this.stage_id = stage_id;
		this.star = star;
		this.image = image;
		this.sec_left = sec_left;
		this.level = level;
	}
}
