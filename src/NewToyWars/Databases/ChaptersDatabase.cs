/*
 * Derives level lists from the number of levels in each chapter. GetChapter builds one chapter's
 * identifications, AllLevels joins every chapter in order, and GetNextLevel walks that flat list,
 * so the next level can fall in the following chapter. Nothing is cached; every call builds new
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using peldador.NewToyWars.Levels.Identification;

namespace peldador.NewToyWars.Databases
{
    public static class ChaptersDatabase
    {
        /// <summary>
        /// Indexed by chapter id; two chapters of three levels give six levels in all.
        /// </summary>
        private static readonly int[] LEVELS_PER_CHAPTER = { 3, 3 };

        /// <summary>Chapter after chapter.</summary>
        public static List<LevelIdentification> AllLevels
        {
            get { return Enumerable.Range(0, LEVELS_PER_CHAPTER.Length).SelectMany(c => GetChapter(new LevelIdentification(c, 0)).GetAllLevels()).ToList(); }
        }

        /// <summary>Null after the last.</summary>
        public static LevelIdentification GetNextLevel(LevelIdentification level)
        {
            List<LevelIdentification> levels = AllLevels;
            // IndexOf uses LevelIdentification.Equals. For chapter 0, level 2 the index is 2, so
            // next is 3, which is chapter 1, level 0. An unknown level gives -1, so next is 0 and
            // the first level is returned.
            int next = levels.IndexOf(level) + 1;
            return next < levels.Count ? levels[next] : null;
        }

        public static Chapter GetChapter(LevelIdentification level)
        {
            // Only the argument's ChapterId is read; an id outside the array throws
            // IndexOutOfRangeException.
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
