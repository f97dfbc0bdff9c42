/// <summary>
/// Facebook friend entry with an id, a name and an avatar URL; isChecked starts false.
/// </summary>
public class Friend {
	public string fb_id;
	public string name;
	public string avatar;
	public bool isChecked;

	public Friend(string fb_id,string name,string avatar){
		this.fb_id = fb_id;
		this.name = name;
		this.avatar = avatar;
		this.isChecked = false;
	}
}
