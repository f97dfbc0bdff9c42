/*
 * Shows a highest-tile goal: the target tile's character sprite, and the current highest tile
 * against the target. The label is rewritten only when Actuator.scoreUpdate changes or on the
 * first frame.
 */
using UnityEngine;

public class CheckHighestTileInMove : Criteria {

	private int index;
	private int value;
	dfSlicedSprite spawnImage;
	
	private int scoreUpdate;
	
	private bool isFirstTime = true;	
	
	protected override void setCriteriaName()
	{
		criteriaName = "CheckHighestTileInMove";
		// This snapshot lets Update tell when the score has changed.
		scoreUpdate = Actuator.scoreUpdate;
	}
	
	// Update is called once per frame
	void Update () {
		

		if (parameter [0] != null) {
			int val = int.Parse (parameter [0]);
			// A target of 8 gives log2(8) - 1 = 2; when parameter[0] is null, index keeps its last
			// value, starting at 0.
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
