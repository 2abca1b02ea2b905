/*
 * Read-only data for a sale offer: the skin store item, whether this is the first showing, and a
 * callback that is told whether the sale was bought.
 */
using System;
using peldador.MedievalToyWars.Store;

namespace peldador.MedievalToyWars.Views
{
    public class SaleDatapack
    {
        /// <param name="onClose">Gets whether the sale was bought.</param>
        public SaleDatapack(SkinStoreItem storeItem, Action<bool> onClose, bool isFirstTime)
        {
            StoreItem = storeItem;
            OnClose = onClose;
            IsFirstTime = isFirstTime;
        }

        public SkinStoreItem StoreItem { get; private set; }

        public Action<bool> OnClose { get; private set; }

        public bool IsFirstTime { get; private set; }
    }
}
