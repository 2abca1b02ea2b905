using System.Collections.Generic;
using peldador.Analytics;

namespace peldador.MedievalToyWars.Analytics
{
    /// <summary>An event for the analytics: its name and parameters.</summary>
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
