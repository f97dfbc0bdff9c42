// Stand-in for the native plug-in's Android and iOS pop-ups: AndroidDialog waits for the player's answer
// (the host's "dialog yes|no|close" calls AndroidDialog.Answer), message boxes are printed, as the device would show them.
using UnityEngine;

public class AndroidDialog : EventDispatcher
{
	/// <summary>The dialog on screen, until it is answered.</summary>
	public static AndroidDialog Current { get; private set; }
	public string title;
	public string message;

	public static AndroidDialog Create(string title, string message)
	{
		AndroidDialog d = new GameObject("AndroidDialog").AddComponent<AndroidDialog>();
		d.title = title;
		d.message = message;
		Current = d;
		EngineHost.Print("[dialog] " + title + ": " + message + " (yes/no)");
		return d;
	}

	/// <summary>The player's answer to the open dialog: dispatches "complete" with the result, then closes it.</summary>
	public static void Answer(AndroidDialogResult result)
	{
		AndroidDialog d = Current;
		Current = null;
		if (d == null) return;
		d.dispatch("complete", (int)result);
		Destroy(d.gameObject);
	}
}

public class AndroidMessage
{
	public string title;
	public string message;

	public static AndroidMessage Create(string title, string message)
	{
		EngineHost.Print("[message] " + title + ": " + message);
		return new AndroidMessage { title = title, message = message };
	}
}

public static class AndroidNative
{
	public static void showMessage(string title, string message) { AndroidMessage.Create(title, message); }
}

public static class IOSNative
{
	public static void showMessage(string title, string message) { AndroidMessage.Create(title, message); }
}
