/*
 * An analytics event whose one parameter, FirstAction, holds whatever text the caller passes,
 * logged as given.
 */
namespace peldador.MedievalToyWars.Analytics.Events
{
    public class FirstSessionClosedTheGameOrOpenedLevel : AnalyticsEvent
    {
        /// <param name="firstAction">ClosedTheGame or OpenedLevel.</param>
        public FirstSessionClosedTheGameOrOpenedLevel(string firstAction) : base("FirstSessionClosedTheGameOrOpenedLevel")
        {
            Parameters["FirstAction"] = firstAction;
        }
    }
}
