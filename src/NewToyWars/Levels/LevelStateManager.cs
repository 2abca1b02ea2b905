/*
 * Saves each level's state and best stars in PlayerPrefs under keys built from the level's scene
 * name; for example, chapter 0, level 1 uses Level_1_2.State and Level_1_2.Stars. CompleteLevel
 * marks a level completed, keeps the higher star count, and unlocks the next level in
 * ChaptersDatabase order, which can cross into the next chapter. UnlockAdvisor reads the same
 * saved data for the running scene.
 */
using System;
using peldador.MedievalToyWars.Map;
using peldador.NewToyWars.Databases;
using peldador.NewToyWars.Levels.Identification;
using UnityEngine;

namespace peldador.NewToyWars.Levels
{
    /// <summary>Every state before Completed means not completed.</summary>
    public enum LevelStates
    {
        Locked,
        Unlocked,
        Completed
    }

    public enum NumberOfStars
    {
        /// <summary>
        /// Starts at 1, so casting to int gives the star count directly; the next members follow as
        /// 2 and 3.
        /// </summary>
        One = 1,
        Two,
        Three
    }

    public class LevelProgress
    {
        public LevelProgress(LevelStates levelState, int stars)
        {
            LevelState = levelState;
            Stars = stars;
        }

        public LevelStates LevelState { get; private set; }

        /// <summary>The best won so far.</summary>
        public int Stars { get; private set; }
    }

    /// <summary>The game's first level is unlocked from the start.</summary>
    public static class LevelStateManager
    {
        public static LevelProgress GetLevelState(LevelIdentification level)
        {
            // When nothing is saved, only chapter 0, level 0 defaults to Unlocked; every other
            // level defaults to Locked.
            LevelStates first = level.ChapterId == 0 && level.LevelId == 0 ? LevelStates.Unlocked : LevelStates.Locked;
            // The state is stored as the enum member's name and parsed back, so renaming a
            // LevelStates member makes Enum.Parse throw on older saves.
            return new LevelProgress((LevelStates)Enum.Parse(typeof(LevelStates), PlayerPrefs.GetString(Key(level, "State"), first.ToString())), PlayerPrefs.GetInt(Key(level, "Stars")));
        }

        /// <summary>The next level is unlocked, with its flag animation when new.</summary>
        public static void CompleteLevel(LevelIdentification level, int stars)
        {
            PlayerPrefs.SetString(Key(level, "State"), LevelStates.Completed.ToString());
            // Reads the old best before overwriting it; a replay won with 1 star after an earlier
            // 3 leaves 3 saved.
            PlayerPrefs.SetInt(Key(level, "Stars"), Math.Max(stars, GetLevelState(level).Stars));
            LevelIdentification next = ChaptersDatabase.GetNextLevel(level);
            // Only a next level that is still locked is changed, so replaying a level does not
            // queue its flag animation again.
            if (next != null && GetLevelState(next).LevelState == LevelStates.Locked)
            {
                PlayerPrefs.SetString(Key(next, "State"), LevelStates.Unlocked.ToString());
                FlagAnimationSetter.Instance.QueueFlagAnimation(next);
            }
        }

        private static string Key(LevelIdentification level, string what)
        {
            return LevelNameProcessor.GetSceneNameOfLevel(level) + "." + what;
        }
    }

    public static class UnlockAdvisor
    {
        /// <summary>The level after the running one is still locked.</summary>
        public static bool IsPending
        {
            get
            {
                // Outside a level scene the name parses to null, IndexOf gives -1, and the game's
                // first level is checked instead.
                LevelIdentification next = ChaptersDatabase.GetNextLevel(LevelNameProcessor.GetLevelOfSceneName(Application.loadedLevelName));
                return next != null && LevelStateManager.GetLevelState(next).LevelState == LevelStates.Locked;
            }
        }
    }
}
