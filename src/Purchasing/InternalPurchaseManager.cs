using System;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Finance.Shopping;
using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.Purchasing
{
    /// <summary>The game's purchases, through the app store's PurchaseManager; each outcome shows in a popup.</summary>
    public static class InternalPurchaseManager
    {
        /// <summary>A sale product, such as helm01_Sale, gives the good of the alias before it.</summary>
        private const string SALE_SUFFIX = "_Sale";

        /// <summary>Raised when the purchase outcome popup has closed.</summary>
        public static event Action OnClosePopupView;

        /// <summary>The store's price, empty when it knows none.</summary>
        public static string GetLocalizedItemPrice(string storeAlias)
        {
            string price;
            return PurchaseManager.LocalizedPrices.TryGetValue(storeAlias, out price) ? price : string.Empty;
        }

        /// <summary>A paid purchase makes the good owned before the store reports it.</summary>
        public static void BeginPurchasing(string storeAlias)
        {
            PurchaseManager.Purchase(storeAlias, paid =>
            {
                DurableGood good = ShoppingManager.SearchBuyableGood<DurableGood>(storeAlias.Replace(SALE_SUFFIX, string.Empty));
                if (paid && good != null)
                {
                    ShoppingManager.SetDurableGoodBuyed(good);
                }

                LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.PopupView), true, new PopupDatapack(PopupType.SimpleMessage, PopupSizes.Tiny,
                    LocalizationManager.GetText("INTERFACE", paid ? "PURCHASE_SUCCEEDED_TEXT" : "PURCHASE_FAILED_TEXT"), () =>
                    {
                        if (OnClosePopupView != null)
                        {
                            OnClosePopupView();
                        }
                    }));
            });
        }

        public static void BeginRestoringAllPurchases()
        {
            PurchaseManager.RestorePurchases();
        }
    }
}
