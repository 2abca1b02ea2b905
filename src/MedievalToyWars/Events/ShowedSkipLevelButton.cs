/*
 * Two analytics events. ShowedSkipLevelButton records a level's scene name and how the skip was
 * taken: the skip mode's enum name, or Declined when the button was shown and not used. Its
 * constructor is private, so the two factory methods are the only ways to make one.
 * TimeToShowInterstitial carries its name and no parameters.
 */
using peldador.MedievalToyWars.Analytics;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;

namespace peldador.MedievalToyWars.Events
{
    public class ShowedSkipLevelButton : AnalyticsEvent
    {
        private ShowedSkipLevelButton(LevelIdentification level, string skippedWith) : base("ShowedSkipLevelButton")
        {
            Parameters["Level"] = LevelNameProcessor.GetSceneNameOfLevel(level);
            Parameters["SkippedWith"] = skippedWith;
        }

        public static ShowedSkipLevelButton CreateFromSkippedLevel(LevelIdentification level, SkipButtonMode mode)
        {
            return new ShowedSkipLevelButton(level, mode.ToString());
        }

        public static ShowedSkipLevelButton CreateWithoutSkip(LevelIdentification level)
        {
            return new ShowedSkipLevelButton(level, "Declined");
        }
    }

    public class TimeToShowInterstitial : AnalyticsEvent
    {
        public TimeToShowInterstitial() : base("TimeToShowInterstitial")
        {
        }
    }
}
