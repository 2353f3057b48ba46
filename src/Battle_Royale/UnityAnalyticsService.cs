/*
 * Analytics adapter that sends custom events to Unity Analytics, attaching the optional parameter
 * under the key "param", and flushes queued events on request. Purchases are not reported.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Battle_Royale
{
    public class UnityAnalyticsService : BaseObj, IAnalyticsService
    {
        public void Event(string eventName)
        {
            Event(eventName, string.Empty);
        }

        public void Event(string eventName, string eventParam)
        {
            // Null or empty parameters send the bare event, so Event(name) and Event(name, "")
            // behave the same.
            if (string.IsNullOrEmpty(eventParam))
            {
                UnityEngine.Analytics.Analytics.CustomEvent(eventName);
            }
            else
            {
                UnityEngine.Analytics.Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "param", eventParam } });
            }
        }

        public void Purchase(string currency, string revenue)
        {
        }

        public void Flush()
        {
            UnityEngine.Analytics.Analytics.FlushEvents();
        }
    }
}
