/*
 * Reads REVIEW_PAGE_URL from the Settings JSON resource, a flat string-to-string map, and hands it
 * to Application.OpenURL. The text offered with it comes from the INTERFACE localization category.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace peldador.Utils.Review
{
    public enum ReviewChoice
    {
        Later,
        Sure
    }

    public static class ReviewManager
    {
        private static string ReviewPageUrl
        {
            // Loaded and parsed again on every read; null when the resource or the key is missing.
            get
            {
                TextAsset settings = Resources.Load<TextAsset>("Settings");
                string url;
                return settings != null && JsonSerializer.Deserialize<Dictionary<string, string>>(settings.text).TryGetValue("REVIEW_PAGE_URL", out url) ? url : null;
            }
        }

        public static bool HasReviewMethod
        {
            // False when the resource or key is missing or the value is blank.
            get { return !string.IsNullOrEmpty(ReviewPageUrl); }
        }

        public static void OpenIntent()
        {
            // Passes whatever ReviewPageUrl returns, null included, so HasReviewMethod is the
            // check for a usable address.
            Application.OpenURL(ReviewPageUrl);
        }
    }

    public static class ReviewTextProvider
    {
        public static string GetReviewText()
        {
            return LocalizationManager.GetText("INTERFACE", "REVIEW_TEXT");
        }
    }
}
