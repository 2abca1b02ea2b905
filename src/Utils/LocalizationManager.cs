/*
 * Looks up text by category and key in one table, loaded on the first call from the English JSON
 * resource and kept after that.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace peldador.Utils
{
    public static class LocalizationManager
    {
        private static Dictionary<string, Dictionary<string, string>> sTable;

        /// <summary>A missing key gives the key itself, and no key an empty text.</summary>
        public static string GetText(string category, string key)
        {
            if (sTable == null)
            {
                // The resource is an object mapping each category to an object of key-to-text
                // pairs.
                sTable = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("Localization/English").text);
            }

            string text;
            // An unknown category throws KeyNotFoundException; only a missing key falls back.
            return key != null && sTable[category].TryGetValue(key, out text) ? text : key ?? string.Empty;
        }
    }
}
