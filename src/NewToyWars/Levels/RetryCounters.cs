/*
 * Keeps two saved counters, SKIP_COUNTER and INTERSTITIAL_COUNTER, each with its own threshold.
 * Every counted retry raises both. A consuming check resets only the counter that reached its
 * threshold, and ClearAllCounters resets both.
 */
using System.Collections.Generic;
using peldador.NewToyWars.Levels.Identification;
using UnityEngine;

namespace peldador.NewToyWars.Levels
{
    public class RetryCounter
    {
        /// <summary>
        /// The keys double as PlayerPrefs keys; any other name passed to IsCounterReached throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, int> THRESHOLDS = new Dictionary<string, int> { { "SKIP_COUNTER", 3 }, { "INTERSTITIAL_COUNTER", 2 } };

        public void ClearAllCounters()
        {
            foreach (string counter in THRESHOLDS.Keys)
            {
                PlayerPrefs.SetInt(counter, 0);
            }
        }

        public void CountRetry()
        {
            foreach (string counter in THRESHOLDS.Keys)
            {
                PlayerPrefs.SetInt(counter, PlayerPrefs.GetInt(counter) + 1);
            }
        }

        /// <summary>Whether the counter reached its threshold; a consuming check then starts it again.</summary>
        public bool IsCounterReached(string counterName, bool consumeAdvance = true)
        {
            // SKIP_COUNTER's threshold is 3, so after three retries 3 >= 3 is true; with
            // consumeAdvance false the counter stays at 3 and keeps reporting reached.
            bool reached = PlayerPrefs.GetInt(counterName) >= THRESHOLDS[counterName];
            if (reached && consumeAdvance)
            {
                PlayerPrefs.SetInt(counterName, 0);
            }

            return reached;
        }
    }

    public static class RetryCounters
    {
        public static readonly RetryCounter LevelRetryCounter = new RetryCounter();

        /// <summary>A loss counts toward every threshold.</summary>
        public static void CountOnLevelRetry(LevelIdentification level)
        {
            // The level argument is not read; all levels share one set of counters.
            LevelRetryCounter.CountRetry();
        }
    }
}
