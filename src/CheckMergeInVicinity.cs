/*
 * Shows GamePlay.mergeCountInVicinity against the size of GamePlay.blockTileList, refreshed only
 * when Actuator.scoreUpdate changes or on the first frame.
 */
using UnityEngine;

public class CheckMergeInVicinity : Criteria {
	
	private int countAll;
	
	private int scoreUpdate;
	
	private bool isFirstTime = true;
	
	protected override void setCriteriaName()
	{
		criteriaName = "CheckMergeInVicinity";
		scoreUpdate = Actuator.scoreUpdate;
	}

	void Update(){

		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			lbCriteria.Text=GamePlay.mergeCountInVicinity.ToString()+" / "+GamePlay.blockTileList.Count.ToString();
		}
	}
}
