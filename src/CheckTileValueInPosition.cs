/*
 * Shows the tile-in-position goal when Actuator.scoreUpdate changes or on the first frame. It
 * writes completed against target position counts once both GamePlay lists exist, and puts the
 * third comma-separated field of parameter[0] in both quantity labels.
 */
using UnityEngine;

public class CheckTileValueInPosition : Criteria
{
	int value;
	int scoreUpdate;
	bool isFirstTime = true;

	public CheckTileValueInPosition ()
	{
	}

	protected override void setCriteriaName ()
	{
		criteriaName = "CheckTileValueInPosition";
		scoreUpdate = Actuator.scoreUpdate;
	}

	private void Update ()
	{
		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			if (lbCriteria && GamePlay.completedPositionList != null && GamePlay.targetPositionParameter != null) {
				lbCriteria.Text = GamePlay.completedPositionList.Count + "/" + GamePlay.targetPositionParameter.Count;
			}

			// for infoDetail
			string paramsString = parameter [0];
			// parameter[0] needs at least three comma-separated fields, e.g. "a,b,c" puts c in the
			// quantity labels.
			string[] paramsArray = paramsString.Split (',');
			
			if (lbQuantity) {
				lbQuantity.Text = "" + paramsArray [2];
			}

			if (lbQuantity2) {
				lbQuantity2.Text = "" + paramsArray [2];
			}
		}
	}
}
