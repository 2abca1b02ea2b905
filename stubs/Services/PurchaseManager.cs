// Stand-in for the app store's billing plug-in. It answers unpaid: nothing is paid for unless a test's
// own call puts the product in PaidProducts, so a restore finds nothing.
using System;
using System.Collections.Generic;

namespace peldador.Purchasing
{
    public static class PurchaseManager
    {
        public static readonly List<string> PaidProducts = new List<string>();

        public static event Action<string> PurchaseSuccessful;

        public static event Action<bool> PurchasesRestored;

        // Reports whether the store found anything paid to restore.
        public static void RestorePurchases()
        {
            PurchasesRestored?.Invoke(PaidProducts.Count > 0);
        }
    }
}
