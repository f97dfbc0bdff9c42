using System.Collections.Generic;

/// <summary>
/// One condition to unlock a zone: whether it is met and the unlocks it asks for.
/// </summary>
public class UnLockCondition
{
	public bool isComplete;
	public List<Unlock> unlocks;

	public UnLockCondition(bool isComplete, List<Unlock> unlocks)
	{
		this.isComplete = isComplete;
		this.unlocks = unlocks;
	}
}
