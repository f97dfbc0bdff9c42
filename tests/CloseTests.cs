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
}
