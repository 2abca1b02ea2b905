/*
 * Hands out currency objects: named monetary currencies backed by saved values, and a chapter's
 * star total read from level progress. Each call builds a new object, so they share nothing but
 * the saved data.
 */
using System.Linq;
using peldador.NewToyWars.Databases;
using peldador.NewToyWars.Finance.Currencies;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;

namespace peldador.NewToyWars.Finance
{
    public enum TypeOfCurrencies
    {
        Diamonds
    }

    public class CurrencyManager
    {
        public static readonly CurrencyManager Instance = new CurrencyManager();

        public T GetCurrency<T>(string currencyName) where T : MonetaryCurrencyType
        {
            return (T)new MonetaryCurrencyType(currencyName);
        }

        public ChapterCurrencyType GetCurrencyFromChapter(LevelIdentification level)
        {
            return new ChapterCurrencyType(ChaptersDatabase.GetChapter(level));
        }
    }

    /// <summary>A chapter's stars: each level's best, at most three a level.</summary>
    public class ChapterCurrencyType
    {
        private readonly Chapter mChapter;

        public ChapterCurrencyType(Chapter chapter)
        {
            mChapter = chapter;
        }

        public int Limit
        {
            // Three stars per level, so a chapter of three levels has a limit of 9.
            get { return 3 * mChapter.GetAllLevels().Count; }
        }

        public int GetValue()
        {
            // Sums each level's saved best stars; a level with nothing saved reads 0.
            return mChapter.GetAllLevels().Sum(level => LevelStateManager.GetLevelState(level).Stars);
        }
    }
}
