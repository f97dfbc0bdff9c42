using UnityEngine;
using System.Collections;

/// <summary>
/// Captures the screen at the end of the frame. RecentScreenShot is null from Init until the
/// capture is done.
/// </summary>
public class ScreenShotManager : Singleton<ScreenShotManager>
{
	public static Texture2D RecentScreenShot;

	public void Init ()
	{
		RecentScreenShot = null;
		StartCoroutine (CaptureScreen ());
	}

	private IEnumerator CaptureScreen ()
	{
		// The frame must be fully drawn before its pixels are read.
		yield return new WaitForEndOfFrame ();
		Texture2D screenShot = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
		screenShot.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
		screenShot.Apply ();
		RecentScreenShot = screenShot;
	}
}
