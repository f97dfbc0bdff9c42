/*
 * Shows GamePlay.countdown every frame, rounded up to whole seconds: mm:ss when at least a minute
 * remains, plain seconds below that, and "-" at zero or less.
 */
using UnityEngine;
using System;

public class CheckTimeCount : Criteria
{
	string timeText;
	public CheckTimeCount ()
	{
	}

	protected override void setCriteriaName ()
	{
		criteriaName = "CheckTimeCount";
	}
     void Update() {
		// Rounding up means 59.2 becomes 60 seconds, so the label shows 01:00 rather than 59.
		var timeSpan = TimeSpan.FromSeconds(Mathf.CeilToInt(GamePlay.countdown));
		
		
		if(timeSpan.Minutes >0)
		{
			timeText = timeSpan.Minutes.ToString("D2") + ":" + timeSpan.Seconds.ToString("D2");
		}
		
		else if(timeSpan.Seconds>0)
		{
			timeText = timeSpan.Seconds.ToString();
		}
		
		else
		{
			timeText = "-";
		}
		lbCriteria.Text = timeText;
     }

}
