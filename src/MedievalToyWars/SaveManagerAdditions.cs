using UnityEngine;

namespace peldador.MedievalToyWars
{
    /// <summary>The player's saved choices, in PlayerPrefs.</summary>
    public static class SaveManagerAdditions
    {
        private const string NOTIFICATION_ALLOWED_KEY = "IsNotificationAllowed";
        private const string NEVER_OFFER_REVIEW_KEY = "ShouldNeverOfferReview";

        public static bool IsNotificationAllowed()
        {
            return PlayerPrefs.GetInt(NOTIFICATION_ALLOWED_KEY, 1) == 1;
        }

        public static void SetIsNotificationAllowed(bool allowed)
        {
            PlayerPrefs.SetInt(NOTIFICATION_ALLOWED_KEY, allowed ? 1 : 0);
        }

        public static bool ShouldNeverOfferReview()
        {
            return PlayerPrefs.GetInt(NEVER_OFFER_REVIEW_KEY) == 1;
        }

        public static void SetShouldNeverOfferReview(bool neverOffer)
        {
            PlayerPrefs.SetInt(NEVER_OFFER_REVIEW_KEY, neverOffer ? 1 : 0);
        }
    }
}
