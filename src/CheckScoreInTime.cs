using UnityEngine;

public class CheckScoreInTime : Criteria {
	
	protected override void setCriteriaName()
	{
		criteriaName = "CheckScoreInTime";
	}
	
	// Update is called once per frame
	void Update () {
		// Compares the highest score with the target in parameter[0].
		lbCriteria.Text = GamePlay.highestScore + "/"+parameter[0];
	}
}
