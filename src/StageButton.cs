using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stage on the map (in Prefabs/UI/Map/UIInnerStage): shows the stage's state and stars, the
/// player's and friends' avatars, and opens the stage's item popup on click.
/// </summary>
public class StageButton : MonoBehaviour
{
		public int stageNumber;
		public int zoneId;
		public Text stageLabel;
		public Image[] starImages;
		public MapAvatar myAvatar;
		public MapAvatar[] friendAvatars;

		private bool isComplete;
		private bool isUnlock;
		private int star;

		public void Awake ()
		{
				// The avatars stay hidden until a player is placed on this stage.
				myAvatar.gameObject.SetActive (false);
				if (friendAvatars != null) {
						foreach (MapAvatar avatar in friendAvatars) {
								avatar.gameObject.SetActive (false);
						}
				}
		}

		public bool IsComplete {
				get { return isComplete; }
				set {
						isComplete = value;
						refresh ();
				}
		}

		public bool IsUnlock {
				get { return isUnlock; }
				set {
						isUnlock = value;
						refresh ();
				}
		}

		public int Star {
				get { return star; }
				set {
						star = value;
						refresh ();
				}
		}

		/// <summary>
		/// The sprites come from ContainerMapSagaEvents: passed, active (the current stage) or
		/// inactive.
		/// </summary>
		private void refresh ()
		{
				ContainerMapSagaEvents container = GetComponentInParent<ContainerMapSagaEvents> ();
				Image image = GetComponent<Image> ();
				if (container != null && image != null) {
						image.sprite = isComplete ? container.stagePassed : (isUnlock ? container.stageActive : container.stageInactive);
				}
				stageLabel.text = stageNumber.ToString ();
				if (starImages != null) {
						for (int i = 0; i < starImages.Length; i++) {
								starImages [i].enabled = i < star;
						}
				}
		}

		public void setMyStagePosition (Player player)
		{
				myAvatar.gameObject.SetActive (true);
				myAvatar.setAvatar (player);
		}

		public void setFriendStagePosition (Player friend, int index)
		{
				if (friendAvatars != null && index < friendAvatars.Length) {
						friendAvatars [index].gameObject.SetActive (true);
						friendAvatars [index].setAvatar (friend);
				}
		}

		/// <summary>
		/// Only a passed stage or the current one can be played.
		/// </summary>
		public void OnClick ()
		{
				if (isComplete || isUnlock) {
						openStage (stageNumber);
				}
		}

		/// <summary>
		/// Saga mode, the stage's data, then the popular item popup, as the other saga paths do.
		/// </summary>
		public static void openStage (int stageNumber)
		{
				GamePlay.mode = CommonConfig.SAGA_MODE;
				LoadingManager.ShowLoading (false);
				Singleton<StageEngine>.instance.retrieveStage (stageNumber, openPopularItem);
		}

		private static void openPopularItem ()
		{
				Instantiate (BundleManager.LoadPrefab ("Popup_PopularItem_Prefab", "CommonPopup"));
		}
}
