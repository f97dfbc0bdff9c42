/*
 * Every frame, shows the continuous-merge count against parameter[2] and copies the three
 * parameters into their labels, writing only to labels that are assigned.
 */
using UnityEngine;

public class CheckContinuousMerge : Criteria {

	protected override void setCriteriaName()
	{
		criteriaName = "CheckContinuousMerge";
	}
	
	// Update is called once per frame
	void Update () {
		if (lbCriteria) lbCriteria.Text = GamePlay.continuousMergeCount + "/" + parameter[2];
		if (lbQuantity) lbQuantity.Text = "" + parameter[0];
		if (lbQuantity2) lbQuantity2.Text = "" + parameter[1];
		if (lbQuantity3) lbQuantity3.Text = "" + parameter[2];
	}
}
