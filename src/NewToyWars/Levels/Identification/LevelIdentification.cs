namespace peldador.NewToyWars.Levels.Identification
{
    /// <summary>A level: its chapter's index and its index in the chapter. Two made for the same level are equal.</summary>
    public class LevelIdentification
    {
        public LevelIdentification(int chapterId, int levelId)
        {
            ChapterId = chapterId;
            LevelId = levelId;
        }

        public int ChapterId { get; private set; }

        public int LevelId { get; private set; }

        public override bool Equals(object other)
        {
            LevelIdentification level = other as LevelIdentification;
            return level != null && level.ChapterId == ChapterId && level.LevelId == LevelId;
        }

        public override int GetHashCode()
        {
            return ChapterId * 1000 + LevelId;
        }
    }
}
