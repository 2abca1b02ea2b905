namespace peldador.Utils.Pause
{
    /// <summary>Pauses the game's physics while any view that asked for a pause is open; the pauses nest.</summary>
    public class PhysicsPauseManager : MonoSingleton<PhysicsPauseManager>
    {
        private int mPauses;

        public bool IsPaused
        {
            get { return mPauses > 0; }
        }

        public void Pause()
        {
            mPauses++;
        }

        public void Resume()
        {
            if (mPauses > 0)
            {
                mPauses--;
            }
        }
    }
}
