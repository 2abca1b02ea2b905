/*
 * Wipes all PlayerPrefs, which also erases the currencies, level progress, owned goods and retry
 * counters kept there.
 */
using UnityEngine;

namespace peldador.NewToyWars.PersistenceBridge
{
    public static class PersistenceManager
    {
        /// <summary>Deletes every saved value.</summary>
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
