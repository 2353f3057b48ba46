// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; Show prints and reports Finished at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Host-facing: placements shown so far, in order.
		public static readonly List<string> Shown = new List<string>();

		public static bool IsReady(string placementId) { return true; }

		public static void Show(string placementId, ShowOptions options = null)
		{
			Shown.Add(placementId);
			Debug.Log("Ad shown: " + placementId);
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
