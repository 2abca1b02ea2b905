/*
 * Analytics events are objects that hold a name and a parameter dictionary. Subclasses fill the
 * dictionary in their constructors, and AnalyticsController passes the name and dictionary to the
 * back end as they stand.
 */
using System.Collections.Generic;
using peldador.Analytics;

namespace peldador.MedievalToyWars.Analytics
{
    public abstract class AnalyticsEvent
    {
        protected AnalyticsEvent(string name)
        {
            Name = name;
            Parameters = new Dictionary<string, object>();
        }

        public string Name { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }
    }

    public static class AnalyticsController
    {
        public static void LogEventWithParameters(AnalyticsEvent analyticsEvent)
        {
            AnalyticsBackEnd.LogEvent(analyticsEvent.Name, analyticsEvent.Parameters);
        }
    }
}
