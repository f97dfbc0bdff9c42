/*
 * Shows the star tile goal. Every frame it sets the child sprite from the value in parameter[0].
 * When Actuator.scoreUpdate changes, or on the first frame, it writes GamePlay.starTileValue
 * against that same value.
 */
using UnityEngine;

public class CheckStarTileValue : Criteria
{
	int index;
	int	 value;
	dfSlicedSprite spawnImage;
	int scoreUpdate;
	bool isFirstTime = true;

	public CheckStarTileValue ()
	{
	}

	protected override void setCriteriaName ()
	{
		criteriaName = "CheckStarTileValue";
		scoreUpdate = Actuator.scoreUpdate;
	}

	private void Update ()
	{
		// set image
		if (parameter [0] != null) {
			value = int.Parse (parameter [0]);
			// Value 8 gives log 3 and index 2, because the int cast truncates. If parameter[0] is
			// null, the previous index (initially 0) is reused.
			index = (int)Mathf.Log (value, 2) - 1;
		}
		spawnImage = GetComponentInChildren<SpawnImageEvents> ().GetComponent<dfSlicedSprite> ();
		spawnImage.SpriteName = CommonConfig.CHARACTER_NAME_DICTIONARY [index];

		if (scoreUpdate != Actuator.scoreUpdate || isFirstTime) {
			scoreUpdate = Actuator.scoreUpdate;
			isFirstTime = false;

			if (lbCriteria) {
				lbCriteria.Text = GamePlay.starTileValue + " / " + parameter [0];
			}
		}
	}
}
