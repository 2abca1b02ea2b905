/*
 * Build sprite and collection names from a level's chapter, counting chapters from one: ChapterId
 * 0 gives coin_background_1 and the collection Chapter1.
 */
using peldador.NewToyWars.Levels.Identification;

namespace peldador.MedievalToyWars.ChapterDecoration
{
    public static class ChapterDataRetriever
    {
        public static string GetCoinBackgroundName(LevelIdentification level)
        {
            return "coin_background_" + (level.ChapterId + 1);
        }
    }

    public static class GameplayTextureLoader
    {
        public static tk2dSpriteCollectionData GetGameplayTextureCollection(LevelIdentification level)
        {
            return tk2dSpriteCollectionData.Named("Chapter" + (level.ChapterId + 1));
        }
    }
}
