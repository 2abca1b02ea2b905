/*
 * Handles buying with a saved currency and records durable goods as owned in saved data. CanBuy
 * compares the balance with the rounded price. Buy deducts that price and then applies the package
 * through Use. Buy assumes CanBuy has already passed, because it deducts without checking the
 * balance.
 */
using System.Collections.Generic;
using System.Linq;
using peldador.MedievalToyWars.Store;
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

        /// <summary>The goods bought once for good: the hats.</summary>
        private static IEnumerable<DurableGood> DurableGoods
        {
            // Built anew from HatStoreItem.ALL on each read, one good per hat alias.
            get { return HatStoreItem.ALL.Select(hat => new DurableGood(hat.StoreAlias)); }
        }

        /// <summary>The good of that alias, or null when the shop holds none.</summary>
        public static T SearchBuyableGood<T>(string storeAlias) where T : DurableGood
        {
            return (T)DurableGoods.FirstOrDefault(good => good.StoreAlias == storeAlias);
        }

        public static bool IsDurableGoodBuyed(DurableGood good)
        {
            // A key that was never saved reads as 0, so a good that was never bought reports
            // false.
            return PlayerPrefs.GetInt("Owned." + good.StoreAlias) == 1;
        }

        public static void SetDurableGoodBuyed(DurableGood good)
        {
            PlayerPrefs.SetInt("Owned." + good.StoreAlias, 1);
        }

        public static bool CanBuy(string package, string currency)
        {
            // Prices are rounded before comparing: Skip's 14.6 becomes 15, so a balance of 15
            // passes and 14 fails.
            return CurrencyManager.Instance.GetCurrency<MonetaryCurrencyType>(currency).GetValue() >= Mathf.RoundToInt(PRICES[package]);
        }

        public static void Buy(string package, string currency)
        {
            // Adds the negated rounded price, -15 for Skip, so the deduction matches what CanBuy
            // compared.
            CurrencyManager.Instance.GetCurrency<MonetaryCurrencyType>(currency).AddValue(-Mathf.RoundToInt(PRICES[package]));
            Use(package);
        }

        /// <summary>A Skip passes the running level.</summary>
        public static void Use(string package)
        {
            if (package == "Skip")
            {
                // Takes the first active BaseLevelController in the scene; with none loaded,
                // FindObjectOfType returns null and this call throws.
                Object.FindObjectOfType<BaseLevelController>().SkipLevel();
            }
        }
    }

    public class DurableGood
    {
        public DurableGood(string storeAlias)
        {
            StoreAlias = storeAlias;
        }

        public string StoreAlias { get; private set; }
    }
}
