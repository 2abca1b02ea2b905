using UnityEngine;

namespace peldador.MedievalToyWars
{
    /// <summary>The player's saved choices, in PlayerPrefs.</summary>
    public static class SaveManagerAdditions
    {
        private const string NOTIFICATION_ALLOWED_KEY = "IsNotificationAllowed";

        public static bool IsNotificationAllowed()
        {
            return PlayerPrefs.GetInt(NOTIFICATION_ALLOWED_KEY, 1) == 1;
        }

        public static void SetIsNotificationAllowed(bool allowed)
        {
            PlayerPrefs.SetInt(NOTIFICATION_ALLOWED_KEY, allowed ? 1 : 0);
        }
    }
}
