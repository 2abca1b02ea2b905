using System.Collections.Generic;
using peldador.NewToyWars.Finance.Currencies;
using peldador.NewToyWars.Levels;
using UnityEngine;

namespace peldador.NewToyWars.Finance.Shopping
{
    /// <summary>The shop's packages, bought with a currency at their price.</summary>
    public static class ShoppingManager
    {
        /// <summary>Each package's price.</summary>
        public static readonly Dictionary<string, float> PRICES = new Dictionary<string, float> { { "Skip", 14.6f } };

        public static bool CanBuy(string package, string currency)
        {
            return CurrencyManager.Instance.GetCurrency<MonetaryCurrencyType>(currency).GetValue() >= Mathf.RoundToInt(PRICES[package]);
        }

        public static void Buy(string package, string currency)
        {
            CurrencyManager.Instance.GetCurrency<MonetaryCurrencyType>(currency).AddValue(-Mathf.RoundToInt(PRICES[package]));
            Use(package);
        }

        /// <summary>A Skip passes the running level.</summary>
        public static void Use(string package)
        {
            if (package == "Skip")
            {
                Object.FindObjectOfType<BaseLevelController>().SkipLevel();
            }
        }
    }
}
