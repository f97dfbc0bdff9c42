/// <summary>
/// One tutorial step: the expected key input, its type, hint text and optional values.
/// GameTutorialEvent reads a null keystep as "Any" and treats type "item" specially.
/// </summary>
public class TutorialInfo
{
	public string keystep;
	public string description;
	public string[] optional;
	public string type;

	public TutorialInfo()
	{
	}

	public TutorialInfo(string keystep,string type, string description, string[] optional)
	{
		this.keystep = keystep;
		this.description = description;
		this.optional = optional;
		this.type = type;
	}
}
