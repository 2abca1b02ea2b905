// Stand-in for the app store's billing plug-in. It answers unpaid and knows no prices: only a test's own
// call puts a product in PaidProducts or a price in LocalizedPrices, so a purchase fails and a restore finds nothing.
using System;
using System.Collections.Generic;

namespace peldador.Purchasing
{
    public static class PurchaseManager
    {
        public static readonly List<string> PaidProducts = new List<string>();
        public static readonly Dictionary<string, string> LocalizedPrices = new Dictionary<string, string>();

        public static event Action<string> PurchaseSuccessful;

        public static event Action<bool> PurchasesRestored;

        // onDone gets whether the product was paid for; a paid one is then reported as a successful purchase.
        public static void Purchase(string productId, Action<bool> onDone)
        {
            bool paid = PaidProducts.Contains(productId);
            Console.WriteLine("purchase " + productId + (paid ? ": paid" : ": unpaid"));
            onDone(paid);
            if (paid)
            {
                PurchaseSuccessful?.Invoke(productId);
            }
        }

        // Reports whether the store found anything paid to restore.
        public static void RestorePurchases() => PurchasesRestored?.Invoke(PaidProducts.Count > 0);
    }
}
