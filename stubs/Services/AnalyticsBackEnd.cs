// Stand-in for the analytics back end: it prints each event it is handed, with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace peldador.Analytics
{
    public static class AnalyticsBackEnd
    {
        public static void LogEvent(string name, IDictionary<string, object> parameters)
        {
            Console.WriteLine("analytics: " + name + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }
}
