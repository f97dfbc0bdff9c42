/*
 * Shows completed star-tile positions against target positions from GamePlay's two lists,
 * rewriting the label only when Actuator.scoreUpdate changes or on the first frame.
 */
using UnityEngine;

public class CheckStarTileInPosition : Criteria
{
	int value;
	int scoreUpdate;
	bool isFirstTime = true;

	public CheckStarTileInPosition ()
	{
	}

	protected override void setCriteriaName ()
	{
		criteriaName = "CheckStarTileInPosition";
		scoreUpdate = Actuator.scoreUpdate;
	}

	private void Update ()
	{
		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			if (lbCriteria) {
				lbCriteria.Text = GamePlay.completedPositionList.Count + "/" + GamePlay.targetPositionList.Count;
			}
		}
	}
}
