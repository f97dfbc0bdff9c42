/// <summary>
/// One goal or fail rule of a stage: name keys the criteria callback tables and the row prefab
/// "name_Prefab"; parameter holds the rule's values as text.
/// </summary>
public class CriteriaFunction
{
	public string name;
	public string[] parameter;

	public CriteriaFunction(string name, string[] parameter)
	{
		this.name = name;
		this.parameter = parameter;
	}
}
