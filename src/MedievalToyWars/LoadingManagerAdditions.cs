/*
 * Keeps, in player prefs, the scene name of the furthest level started, and turns it back into a
 * level when read.
 */
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;
using UnityEngine;

namespace peldador.MedievalToyWars
{
    public static class LoadingManagerAdditions
    {
        private const string HIGHER_LEVEL_PLAYED_KEY = "HigherLevelPlayed";

        /// <summary>The highest level started, or null.</summary>
        public static LevelIdentification HigherLevelPlayed
        {
            get { return LevelNameProcessor.GetLevelOfSceneName(PlayerPrefs.GetString(HIGHER_LEVEL_PLAYED_KEY)); }
        }

        public static void KeepHigherLevelPlayed(string sceneName)
        {
            LevelIdentification level = LevelNameProcessor.GetLevelOfSceneName(sceneName);
            LevelIdentification higher = HigherLevelPlayed;
            // Levels are ordered by chapter first, then by level number, so chapter 2 level 0
            // beats chapter 1 level 9. Scenes that name no level are ignored, and an equal level
            // is not written again.
            if (level != null && (higher == null || level.ChapterId > higher.ChapterId || (level.ChapterId == higher.ChapterId && level.LevelId > higher.LevelId)))
            {
                PlayerPrefs.SetString(HIGHER_LEVEL_PLAYED_KEY, sceneName);
            }
        }
    }
}
