/*
 * Shows the remaining-move limit. setCriteriaName zeroes the countdown and takes its parameters
 * from the fail criterion named "CheckMoveCount". setParameter seeds both the initial and the
 * current countdown, and Update shows the countdown, or "-" once it is zero or below.
 */
using UnityEngine;

public class CheckMoveCount : Criteria {

	protected override void setCriteriaName()
	{
		GamePlay.moveCountdown = 0;
		criteriaName = "CheckMoveCount";
		foreach (CriteriaFunction cf in GamePlay.failCriteriaList) 
		{
			if (cf.name.Equals("CheckMoveCount"))
			{
				Param = cf.parameter;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(GamePlay.moveCountdown<=0)
		{
			lbCriteria.Text = "-";
		}
		else
		{
			lbCriteria.Text = "" +  GamePlay.moveCountdown;
		}
	}
	
	protected override void setParameter(string [] parameter){
		
		// For "25", both the initial and the current countdown become 25.
		GamePlay.initialMoveCountdown = int.Parse (parameter [0]);
		GamePlay.moveCountdown = GamePlay.initialMoveCountdown;		
	}
}
