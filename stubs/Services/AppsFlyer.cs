// Stand-in for the AppsFlyer SDK (global class AppsFlyer): records and prints each call.
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
	// Host-facing: every call, e.g. "trackEvent menu_load " or "trackRichEvent af_purchase af_currency=USD, ...".
	public static readonly List<string> Recorded = new List<string>();

	static void Record(string s) { Recorded.Add(s); UnityEngine.Debug.Log("AppsFlyer: " + s); }

	public static void setAppsFlyerKey(string key) { Record("setAppsFlyerKey " + key); }
	public static void setAppID(string appId) { Record("setAppID " + appId); }
	public static void init(string key) { Record("init " + key); }
	public static void loadConversionData(string callbackObject) { Record("loadConversionData " + callbackObject); }

	public static void createValidateInAppListener(string callbackObject, string onSuccess, string onFailure)
	{
		Record("createValidateInAppListener " + callbackObject + " " + onSuccess + " " + onFailure);
	}

	public static void trackEvent(string eventName, string eventValue) { Record("trackEvent " + eventName + " " + eventValue); }

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Record("trackRichEvent " + eventName + " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)));
	}
}
