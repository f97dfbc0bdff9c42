// Stand-in for Unity Analytics (UnityEngine.Cloud.Analytics): takes the calls and keeps them in Events.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static readonly List<string> Events = new List<string>();
		public static void StartSDK(string appId) { Events.Add("StartSDK " + appId); }
	}
}
