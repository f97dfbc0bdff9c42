using System.Collections.Generic;

/// <summary>
/// A group of zone unlock conditions, in server order.
/// </summary>
public class UnLockConditionGroup
{
	public List<UnLockCondition> data;

	public UnLockConditionGroup(List<UnLockCondition> data)
	{
		this.data = data;
	}
}
