using UnityEngine;

namespace peldador.NewToyWars.Levels
{
    /// <summary>Counts a level's retries toward thresholds, saved.</summary>
    public class RetryCounter
    {
        private static readonly string[] COUNTERS = { "SKIP_COUNTER", "INTERSTITIAL_COUNTER" };

        public void ClearAllCounters()
        {
            foreach (string counter in COUNTERS)
            {
                PlayerPrefs.SetInt(counter, 0);
            }
        }
    }

    public static class RetryCounters
    {
        public static readonly RetryCounter LevelRetryCounter = new RetryCounter();
    }
}
