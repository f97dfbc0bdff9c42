using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The map's rewarded-video offer on ContainerMapSagaEvents.rainbowPanel: a click plays the video,
/// and a watched video grants the gems and starts the offer's waiting time again.
/// </summary>
public class RainbowBehideCanvasPanelEvents : MonoBehaviour {

	public GameObject behideCanvas;
	public int rewardGem = 1;

	public void ShowCanvas(bool isShow) {
		behideCanvas.SetActive(isShow);
	}

	public void OnClick(dfControl control, dfMouseEventArgs mouseEvent) {
		if (Advertisement.isReady("rewardedVideoZone")) {
			ShowOptions options = new ShowOptions();
			options.pause = true;
			options.resultCallback = result => {
				// Only a finished video is paid; ContainerMapSagaEvents shows the offer again once
				// TIME_REWARD_FOR_PLAYVIDEO has passed since this timestamp.
				if (result == ShowResult.Finished) {
					PlayerPrefs.SetFloat("TIMESTAMP_FOR_SHOW_ADS_MAP_KEY", (float)Singleton<TrackController>.instance.getTimeStampNow());
					PlayerPrefs.Save();
					Singleton<ItemEngine>.instance.addItem("gem", rewardGem, null,
						ItemEngine.ReceiveType.VIDEO.ToString(),
						ItemEngine.TransactionName.GEMS_VIDEO.ToString(),
						ItemEngine.ProductOrigin.REWARDED_VIDEO.ToString());
					GetComponent<dfPanel>().Hide();
					ShowCanvas(false);
				}
			};
			Advertisement.Show("rewardedVideoZone", options);
		}
	}
}
