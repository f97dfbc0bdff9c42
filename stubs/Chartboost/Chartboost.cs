// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): an interstitial that is shown is kept in
// Chartboost.Shown and at once reports that the player dismissed it (didDismissInterstitial).
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { Internal, NoAdFound }

	public static class Chartboost
	{
		public static readonly List<CBLocation> Shown = new List<CBLocation>();
		public static event Action<CBLocation> didDismissInterstitial;

		public static void showInterstitial(CBLocation location)
		{
			Shown.Add(location);
			if (didDismissInterstitial != null) didDismissInterstitial(location);
		}
	}
}
