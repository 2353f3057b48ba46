/*
 * Sends every analytics call on to each registered IAnalyticsService, in the order the services
 * were added; with no services registered, every call does nothing.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
    public class Analytics : BaseObj, IAnalyticsService
    {
        private List<IAnalyticsService> services = new List<IAnalyticsService>();

        public void Init()
        {
          
        }

        public void AddService(IAnalyticsService service)
        {
            // Duplicates are not checked, so a service added twice receives every event twice.
            services.Add(service);
        }

        public void Event(string eventName)
        {
            // The one-argument form forwards an empty parameter string.
            Event(eventName, string.Empty);
        }
    
        public void Event(string eventName, string eventParam)
        {
            for (int i = 0; i < services.Count; ++i)
            {
                services[i].Event(eventName, eventParam);
            }
        }

        public void Purchase(string currency, string revenue)
        {
            for (int i = 0; i < services.Count; ++i)
            {
                services[i].Purchase(currency, revenue);
            }
        }

        public void Flush()
        {
            for (int i = 0; i < services.Count; ++i)
            {
                services[i].Flush();
            }
        }
    }
}
