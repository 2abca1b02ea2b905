using System.Collections.Generic;
using System.Linq;
using peldador.NewToyWars.Levels.Identification;

namespace peldador.NewToyWars.Databases
{
    /// <summary>The game's chapters, in order, each with its levels in order.</summary>
    public static class ChaptersDatabase
    {
        /// <summary>How many levels each chapter has.</summary>
        private static readonly int[] LEVELS_PER_CHAPTER = { 3, 3 };

        /// <summary>Every level of the game, chapter after chapter.</summary>
        public static List<LevelIdentification> AllLevels
        {
            get { return Enumerable.Range(0, LEVELS_PER_CHAPTER.Length).SelectMany(c => GetChapter(new LevelIdentification(c, 0)).GetAllLevels()).ToList(); }
        }

        /// <summary>The level after this one in the game, or null after the last.</summary>
        public static LevelIdentification GetNextLevel(LevelIdentification level)
        {
            List<LevelIdentification> levels = AllLevels;
            int next = levels.IndexOf(level) + 1;
            return next < levels.Count ? levels[next] : null;
        }

        public static Chapter GetChapter(LevelIdentification level)
        {
            return new Chapter(Enumerable.Range(0, LEVELS_PER_CHAPTER[level.ChapterId]).Select(i => new LevelIdentification(level.ChapterId, i)).ToList());
        }
    }

    public class Chapter
    {
        private readonly List<LevelIdentification> mLevels;

        public Chapter(List<LevelIdentification> levels)
        {
            mLevels = levels;
        }

        public List<LevelIdentification> GetAllLevels()
        {
            return mLevels;
        }
    }
}
