using System;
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

    public class LevelProgress
    {
        public LevelProgress(LevelStates levelState)
        {
            LevelState = levelState;
        }

        public LevelStates LevelState { get; private set; }
    }

    /// <summary>The levels' states, saved. The game's first level is unlocked from the start.</summary>
    public static class LevelStateManager
    {
        private const string STATE_KEY_FORMAT = "{0}.State";

        public static LevelProgress GetLevelState(LevelIdentification level)
        {
            LevelStates first = level.ChapterId == 0 && level.LevelId == 0 ? LevelStates.Unlocked : LevelStates.Locked;
            return new LevelProgress((LevelStates)Enum.Parse(typeof(LevelStates), PlayerPrefs.GetString(Key(level), first.ToString())));
        }

        private static string Key(LevelIdentification level)
        {
            return string.Format(STATE_KEY_FORMAT, LevelNameProcessor.GetSceneNameOfLevel(level));
        }
    }
}
