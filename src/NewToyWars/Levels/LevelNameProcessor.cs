using System.Globalization;
using peldador.NewToyWars.Levels.Identification;

namespace peldador.NewToyWars.Levels
{
    /// <summary>A level's scene is named Level_C_L, C and L counting chapters and levels from 1.</summary>
    public static class LevelNameProcessor
    {
        private const string SCENE_NAME_FORMAT = "Level_{0}_{1}";

        public static string GetSceneNameOfLevel(LevelIdentification level)
        {
            return string.Format(CultureInfo.InvariantCulture, SCENE_NAME_FORMAT, level.ChapterId + 1, level.LevelId + 1);
        }

        /// <summary>The level whose scene this is, or null for a scene that is not a level's.</summary>
        public static LevelIdentification GetLevelOfSceneName(string sceneName)
        {
            string[] parts = sceneName.Split('_');
            int chapter, level;
            return parts.Length == 3 && parts[0] == "Level" && int.TryParse(parts[1], out chapter) && int.TryParse(parts[2], out level)
                ? new LevelIdentification(chapter - 1, level - 1) : null;
        }
    }
}
