/*
 * Forwards game analytics to AppsFlyer. OnSpawn configures and starts the SDK, and Event and
 * Purchase map onto its tracking calls, so the Analytics class can hold this as one of its
 * services.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public class AppsFlyerAnalyticsService : BaseObj, IAnalyticsService
    {
        #region FUNCTIONS

        protected override void OnSpawn()
        {
            AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.setAppID("YOUR_APP_ID");
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
            AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
            AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        }

        public void Event(string eventName)
        {
            Event(eventName, string.Empty);
        }

        public void Event(string eventName, string eventParam)
        {
            AppsFlyer.trackEvent(eventName, eventParam);
        }

        public void Purchase(string currency, string revenue)
        {
            var pars = new Dictionary<string, string>();
            // Revenue passes through as the caller's string, unchanged, and the quantity is always
            // 1 for each call.
            pars.Add("af_currency", currency);
            pars.Add("af_revenue", revenue);
            pars.Add("af_quantity", "1");

            AppsFlyer.trackRichEvent("af_purchase", pars);
        }

        /// <summary>
        /// Nothing is buffered here, so Flush has no work.
        /// </summary>
        public void Flush()
        {
        }

        #endregion
    }
}
