// A plain stand-in for Unity Ads: no ad exists; Show prints that an ad is shown, and counts.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static int shown = 0;

		public static void Initialize (string gameId, bool testMode)
		{
		}
		public static void Show ()
		{
			shown++;
			Console.WriteLine ("ad: an ad is shown (" + shown + " so far)");
		}
	}
}
