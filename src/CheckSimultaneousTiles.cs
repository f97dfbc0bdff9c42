/*
 * Shows the simultaneous-tiles goal. Every frame it sets the child sprite from the tile value in
 * parameter[0]. When Actuator.scoreUpdate changes, or on the first frame, it writes
 * GamePlay.simultaneousTileCount against parameter[1] and shows "x" plus parameter[1] as the
 * quantity.
 */
using UnityEngine;

public class CheckSimultaneousTiles : Criteria
{
	int index;
	int	 value;
	dfSlicedSprite spawnImage;
	int scoreUpdate;
	bool isFirstTime = true;

	public CheckSimultaneousTiles ()
	{
	}

	protected override void setCriteriaName ()
	{
		criteriaName = "CheckSimultaneousTiles";
		scoreUpdate = Actuator.scoreUpdate;
	}

	private void Update ()
	{
		// set image
		if (parameter [0] != null) {
			value = int.Parse (parameter [0]);
			// The value is 2 to the power n and maps to index n - 1, e.g. 16 gives log 4 and index
			// 3 into CHARACTER_NAME_DICTIONARY. If parameter[0] is null, the previous index
			// (initially 0) is reused.
			index = (int)Mathf.Log (value, 2) - 1;
		}
		spawnImage = GetComponentInChildren<SpawnImageEvents> ().GetComponent<dfSlicedSprite> ();
		spawnImage.SpriteName = CommonConfig.CHARACTER_NAME_DICTIONARY [index];

		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			if (lbCriteria) {
				lbCriteria.Text = GamePlay.simultaneousTileCount + "/" + parameter [1];
			}

			// for infoDetail
			if (lbQuantity) {
				lbQuantity.Text = "x" + parameter [1];
			}
		}

	}
}
