/*
 * Shows a highest-tile goal: the target tile's character sprite, and the current highest tile
 * against the target. The label is refreshed only when Actuator.scoreUpdate changes or on the
 * first frame.
 */
using UnityEngine;

public class CheckHighestTileInTime : Criteria
{
	private int index;
	private int value;
	dfSlicedSprite spawnImage;

	private int scoreUpdate;

	private bool isFirstTime = true;
	
	protected override void setCriteriaName()
	{
		criteriaName = "CheckHighestTileInTime";
		scoreUpdate = Actuator.scoreUpdate;
	}

	void Update () 
	{					
		if (parameter [0] != null) {
			int val = int.Parse (parameter [0]);
			// Maps the tile value to a sprite index; 16 gives log2(16) - 1 = 3.
			index = (int)Mathf.Log (val, 2) - 1;
		}
		
		
		spawnImage = GetComponentInChildren<SpawnImageEvents>().GetComponent<dfSlicedSprite>();
		spawnImage.SpriteName  = CommonConfig.CHARACTER_NAME_DICTIONARY [index];
		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			if (lbCriteria) lbCriteria.Text = GamePlay.highestTile + "/"+parameter[0];
		}
	}
}
