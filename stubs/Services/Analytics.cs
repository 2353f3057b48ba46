// Stand-in for Unity Analytics (UnityEngine.Analytics): records and prints each call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		// Host-facing: every call, e.g. "CustomEvent menu_load" or "CustomEvent buy param=skin".
		public static readonly List<string> Recorded = new List<string>();

		static void Record(string s) { Recorded.Add(s); Debug.Log("UnityAnalytics: " + s); }

		public static void CustomEvent(string customEventName)
		{
			Record("CustomEvent " + customEventName);
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Record("CustomEvent " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
		}

		public static void FlushEvents() { Record("FlushEvents"); }
	}
}
