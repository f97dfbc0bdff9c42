/*
 * Shows the simultaneous-merge goal. It rewrites its labels only when Actuator.scoreUpdate differs
 * from the cached copy, or on the first frame: GamePlay.simultaneousMergeCount against
 * parameter[1], and parameter[0] as the quantity.
 */
using UnityEngine;

public class CheckSimultaneousMergeCount : Criteria
{
	int scoreUpdate;
	bool isFirstTime = true;

	public CheckSimultaneousMergeCount ()
	{
	}

	protected override void setCriteriaName ()
	{
		criteriaName = "CheckSimultaneousMergeCount";
		scoreUpdate = Actuator.scoreUpdate;
	}

	private void Update ()
	{
		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			if (lbCriteria) {
				lbCriteria.Text = GamePlay.simultaneousMergeCount + "/" + parameter [1];
			}

			// for infoDetail
			if (lbQuantity) {
				lbQuantity.Text = "" + parameter [0];
			}
		}
	}
}
