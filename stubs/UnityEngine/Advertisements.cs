// Stand-in for Unity Ads (UnityEngine.Advertisements): every zone is ready, a shown video is kept in Shown
// and reports that it was watched to the end (ShowResult.Finished), or the Result a test sets.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static readonly List<string> Shown = new List<string>();
		public static ShowResult Result = ShowResult.Finished;

		public static void Initialize(string appId, bool testMode) { }
		public static bool isReady(string zoneId) { return true; }

		public static void Show(string zoneId, ShowOptions options)
		{
			Shown.Add(zoneId);
			if (options != null && options.resultCallback != null) options.resultCallback(Result);
		}
	}
}
