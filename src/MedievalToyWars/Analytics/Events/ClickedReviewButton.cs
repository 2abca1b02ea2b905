/*
 * Records the review choice the player picked, along with the scene name of the highest level
 * played, or the text none when no level is known.
 */
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;
using peldador.Utils.Review;

namespace peldador.MedievalToyWars.Analytics.Events
{
    public class ClickedReviewButton : AnalyticsEvent
    {
        public ClickedReviewButton(LevelIdentification higherLevelPlayed, ReviewChoice choice) : base("ClickedReviewButton")
        {
            Parameters["HigherLevelPlayed"] = higherLevelPlayed == null ? "none" : LevelNameProcessor.GetSceneNameOfLevel(higherLevelPlayed);
            Parameters["Choice"] = choice;
        }
    }
}
