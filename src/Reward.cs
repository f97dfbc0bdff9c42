/// <summary>
/// Base of the rewards the server grants: what is granted (object_name) and how much
/// (object_value), as text.
/// </summary>
public class Reward
{
	public string object_name;
	public string object_value;
}
