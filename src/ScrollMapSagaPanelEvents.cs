using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The scrolling part of the map. From the stage list it settles the player's current stage and
/// the next island to unlock, then brings the current stage into view.
/// </summary>
public class ScrollMapSagaPanelEvents : MonoBehaviour
{
		// The current stage is StageEngine's, read by the map's scripts under this name.
		public static int currentStage { get { return StageEngine.currentStage; } }
		public static Player player;
		public static int? maxZoneId;
		public static GameObject currentPanel;

		/// <summary>
		/// Sets the statics before it returns, since ContainerMapSagaEvents reads currentStage on
		/// the next line. maxZoneId is the first locked zone, null when every zone is open. The
		/// current stage is the first stage not yet passed on an open zone, else the last one
		/// there.
		/// </summary>
		public void setAllButtonMapStage (List<Stage> stageList, List<Zone> zoneList)
		{
				Dictionary<int, bool> zoneOpen = new Dictionary<int, bool> ();
				maxZoneId = null;
				foreach (Zone zone in zoneList) {
						zoneOpen [zone.zone_id] = zone.hasZone;
						if (!zone.hasZone && maxZoneId == null) {
								maxZoneId = zone.zone_id;
						}
				}

				StageEngine.currentStage = 0;
				foreach (Stage stage in stageList) {
						if (zoneOpen.ContainsKey (stage.zone_id) && !zoneOpen [stage.zone_id]) {
								continue;
						}
						StageEngine.currentStage = stage.stage_id;
						if (!stage.hasStage) {
								break;
						}
				}
				player = PlayerInfo.player;

				currentPanel = null;
				StopAllCoroutines ();
				StartCoroutine (scrollToCurrentPanel ());
		}

		private IEnumerator scrollToCurrentPanel ()
		{
				// MapSagaEvents sets currentPanel once the map pieces are laid out.
				while (currentPanel == null) {
						yield return null;
				}
				// Moves the map so that the current stage sits at the centre of the view.
				float offset = transform.parent.position.y - currentPanel.transform.position.y;
				transform.position += new Vector3 (0, offset, 0);
		}
}
