namespace peldador.Purchasing
{
    /// <summary>The game's purchases, through the app store's PurchaseManager.</summary>
    public static class InternalPurchaseManager
    {
        public static void BeginRestoringAllPurchases()
        {
            PurchaseManager.RestorePurchases();
        }
    }
}
