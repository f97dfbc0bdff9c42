/*
 * Tracks merges required at given board positions. setCriteriaName hooks CheckCriteria to
 * GamePlay.Moved and adds up every required count into countAll. Update sums the progress, capping
 * each position at its requirement, and shows it against countAll when Actuator.scoreUpdate
 * changes.
 */
using UnityEngine;

public class CheckMergeCountInPosition : Criteria
{
	private int countAll;
	
	private int scoreUpdate;
	
	private bool isFirstTime = true;
	
	protected override void setCriteriaName()
	{
		criteriaName = "CheckMergeCountInPosition";
		scoreUpdate = Actuator.scoreUpdate;
		GamePlay.Moved += new GamePlay.Callback(CheckCriteria);
		
		foreach (Position position in GamePlay.positionMergeCountParameter.Keys)
		{			
			countAll += GamePlay.positionMergeCountParameter[position];
		}
	}

	void Update()
	{
		int count = 0;
		
		foreach (Position position in GamePlay.positionMergeCountParameter.Keys)
		{	
			// Positions with no merges yet add nothing.
			if ( GamePlay.positionMergeCount.ContainsKey (position))
			{
				// prevent if now mergecount is higher than parameter								
				if ( GamePlay.positionMergeCount[position] < GamePlay.positionMergeCountParameter[position] )
				{
					count += GamePlay.positionMergeCount[position];
				}
				else
				{
					// A position that needs 3 merges but has 5 adds 3, so the shown count never
					// exceeds countAll.
					count += GamePlay.positionMergeCountParameter[position];
				}
			}
		}
		
		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			lbCriteria.Text = count + " / " +  countAll;
		}
	}
}
