using System;
using System.Globalization;

namespace peldador.Utils
{
    public static class TimeSpanExtensions
    {
        /// <summary>Hours and minutes as the game shows them: 90 minutes is 1:30, a day and two hours 26:00.</summary>
        public static string ToGameHoursStringFormat(this TimeSpan span)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}", (int)span.TotalHours, span.Minutes);
        }
    }
}
