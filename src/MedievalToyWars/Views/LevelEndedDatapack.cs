/*
 * Layout choices for the level-ended screen, plus the read-only datapack that gives that screen a
 * level's result. In the shown code, BaseLevelController.EndLevel builds the datapack with the win
 * flag, the level, the stars, and the next level only when it is in the same chapter.
 */
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;

namespace peldador.MedievalToyWars.Views
{
    public enum SkipButtonMode
    {
        Diamonds,
        Video
    }

    public enum FlagContainerPositions
    {
        WithSkipButton,
        WithoutSkipButton
    }

    public enum StarsPositionsGroups
    {
        /// <summary>
        /// Names start with an underscore because a C# identifier cannot start with a digit.
        /// </summary>
        _1StarWin,
        _2StarsWin,
        _3StarsWin
    }

    public enum GameOverButtonsPositionsGroups
    {
        CanGoToNextLevel,
        BlockNextLevel,
        Failed
    }

    /// <summary>Sprite ids in the map button's collection.</summary>
    public enum MapButtonSpriteKeys
    {
        Normal,
        UnlockWarning
    }

    public class LevelEndedDatapack
    {
        /// <param name="nextLevelToGo">Null after a chapter's last level.</param>
        public LevelEndedDatapack(bool won, LevelIdentification levelIdentification, LevelIdentification nextLevelToGo, NumberOfStars numberOfStars)
        {
            Won = won;
            LevelIdentification = levelIdentification;
            NextLevelToGo = nextLevelToGo;
            NumberOfStars = numberOfStars;
        }

        public bool Won { get; private set; }

        public LevelIdentification LevelIdentification { get; private set; }

        public LevelIdentification NextLevelToGo { get; private set; }

        public NumberOfStars NumberOfStars { get; private set; }
    }
}
