using UnityEngine;
using Xunit;

public class CloseTests
{
	// The pause menu's Resume ends through its tween (started by the Click): it closes the menu and
	// lifts the pause, so the board moves again.
	[Fact]
	public void ResumeClosesThePauseMenuAndUnpauses()
	{
		var host = Harness.Start();
		try
		{
			foreach (var line in new[] { "tap English", "tap Guest", "tap Endless", "tap Start", "tap btnPause" }) host.Run(line);
			Assert.True(Pause.isPause);
			Assert.Contains("- Popup_Pause_Prefab(Clone)/PausePanel/btnResume", host.Run("tap Resume"));
			Assert.False(Pause.isPause);
			Assert.Null(GameObject.Find("Popup_Pause_Prefab(Clone)"));
		}
		finally { host.Stop(); }
	}

	// The picker's advert and the picker close through their tweens; Home and the pause menu's Map
	// leave the picker or the game (Map lifting the pause).
	[Fact]
	public void ThePickerItsAdvertAndThePauseMenuAreLeft()
	{
		var host = Harness.Start();
		try
		{
			foreach (var line in new[] { "tap English", "tap Guest", "tap Endless" }) host.Run(line);
			Assert.Contains("- Popup_Advertise_Prefab(Clone)/CloseButton", host.Run("tap Close"));
			Assert.Contains("- Popup_Item_Prefab(Clone)/ItemDialog/btnStoreStart", host.Run("tap Close"));
			host.Run("tap Endless");
			Assert.Contains("- Popup_Item_Prefab(Clone)/ItemDialog/btnStoreStart", host.Run("tap Home"));
			Assert.Equal("MainScreen", Application.loadedLevelName);
			foreach (var line in new[] { "tap Saga", "tap Stage1/UIInnerStage(Clone)/StageButton", "tap Start", "tap Skip", "tap btnPause" }) host.Run(line);
			Assert.Contains("scene Map", host.Run("tap Map"));
			Assert.False(Pause.isPause);
		}
		finally { host.Stop(); }
	}
}
