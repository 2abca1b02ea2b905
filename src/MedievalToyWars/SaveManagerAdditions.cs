/*
 * Player flags stored as integers in player prefs, 1 for true and 0 for false, each behind its own
 * getter and setter. Each getter names the value a new player gets, since nothing is saved for
 * them yet.
 */
using UnityEngine;

namespace peldador.MedievalToyWars
{
    public static class SaveManagerAdditions
    {
        public static bool IsNotificationAllowed()
        {
            return Get("IsNotificationAllowed", true);
        }

        public static void SetIsNotificationAllowed(bool allowed)
        {
            Set("IsNotificationAllowed", allowed);
        }

        public static bool ShouldNeverOfferReview()
        {
            return Get("ShouldNeverOfferReview", false);
        }

        public static void SetShouldNeverOfferReview(bool neverOffer)
        {
            Set("ShouldNeverOfferReview", neverOffer);
        }

        public static bool NeedsToShowReviewButton()
        {
            // No setter is shown for this key, so it reads true until something writes 1 or 0
            // under it.
            return Get("NeedsToShowReviewButton", true);
        }

        public static bool NeedsToInstructReviewButton()
        {
            return Get("NeedsToInstructReviewButton", true);
        }

        public static void SetNeedsToInstructReviewButton(bool needsTo)
        {
            Set("NeedsToInstructReviewButton", needsTo);
        }

        public static bool ShowedIntroduction()
        {
            return Get("ShowedIntroduction", false);
        }

        public static void SetShowedIntroduction(bool showed)
        {
            Set("ShowedIntroduction", showed);
        }

        public static bool NeedsToInstructFlag()
        {
            return Get("NeedsToInstructFlag", true);
        }

        public static void SetNeedsToInstructFlag(bool needsTo)
        {
            Set("NeedsToInstructFlag", needsTo);
        }

        public static bool BroadcastedFirstSessionClosedTheGameOrOpenedLevel()
        {
            // The stored key is shorter than the method name: BroadcastedFirstSession.
            return Get("BroadcastedFirstSession", false);
        }

        public static void SetBroadcastedFirstSessionClosedTheGameOrOpenedLevel(bool broadcasted)
        {
            Set("BroadcastedFirstSession", broadcasted);
        }

        private static bool Get(string key, bool newPlayerValue)
        {
            // Any stored value other than 1 reads as false, so a stray 2 counts as false even when
            // the default is true.
            return PlayerPrefs.GetInt(key, newPlayerValue ? 1 : 0) == 1;
        }

        private static void Set(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }
}
