// Stand-in for the AppTracker (Leadbolt) adapter: takes the calls and keeps the submitted events in Events.
using System.Collections.Generic;

public static class AppTrackerAdapter
{
	public static bool SessionStarted { get; private set; }
	public static readonly List<string> Events = new List<string>();

	public static void startSession() { SessionStarted = true; }
	public static void submitEvent(string eventName) { Events.Add(eventName); }
}
