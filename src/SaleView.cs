/*
 * Shows a discounted offer for one skin. The datapack's item supplies the title, both prices and
 * the sale alias, which is the store alias with "_Sale" appended. The buy button starts a purchase
 * of that sale alias. A successful purchase of exactly that alias equips the skin and sets a flag.
 * When the purchase popup then closes with the flag set, the view closes and reports true. The
 * purchase events are subscribed in OnStart and removed in OnDestroy. CanShow is a static check
 * callers can run before opening the view.
 */
using peldador.MedievalToyWars.Store;
using peldador.NewToyWars.Attributes;
using peldador.NewToyWars.Finance.Shopping;
using peldador.NewToyWars.Store;
using peldador.Purchasing;
using peldador.tk2d;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Text;
using System;
using UnityEngine;

namespace peldador.MedievalToyWars.Views
{
    [RestrictNumberOfUsedCollections(2)]
    public class SaleView : IInputReceivable
    {
        #region Constants

        /// <summary>
        /// Example: the alias "helm01" becomes "helm01_Sale".
        /// </summary>
        private const string SALE_ALIAS_FORMAT = "{0}_Sale";
        private const string HELM_TITLE_KEY = "HELM_TITLE_TEXT";

        #endregion

        #region Public Variables

        #region UI

        [SerializeField]
        private GameObject _closeButton;

        [SerializeField]
        private tk2dTextMesh _saleText;
        [SerializeField]
        private tk2dTextMesh _skinTitle;
        [SerializeField]
        private tk2dTextMesh _skinNormalPrice;
        [SerializeField]
        private tk2dTextMesh _skinSalePrice;
        [SerializeField]
        private GameObject _buyButton;

        #endregion

        #endregion

        #region Private Variables

        private SkinStoreItem mStoreItem;
        private string mStoreItemAlias;
        private string mPromotionalStoreItemAlias;
        /// <summary>
        /// Set only by a matching purchase and read when the purchase popup closes, so a purchase
        /// alone does not close the view.
        /// </summary>
        private bool mBoughtWithSuccess;
        private Action<bool> mOnClose;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            RegisterButtonAction(_closeButton.name, (i) => { }, (i) => { Close(false); });
            mBoughtWithSuccess = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes the layer first, then reports to the caller. The close button and Escape pass
        /// false; only a completed sale passes true.
        /// </summary>
        private void Close(bool purchased)
        {
            LayerManager.Instance.RemoveLayer(gameObject);
            if (mOnClose != null)
            {
                mOnClose(purchased);
            }
        }

        #endregion

        #region Private Methods

        private static string GetSaleAlias(string storeAlias)
        {
            return string.Format(SALE_ALIAS_FORMAT, storeAlias);
        }

        /// <summary>
        /// Both prices are looked up from the same base alias, so the normal and sale prices always
        /// belong to the same item.
        /// </summary>
        private static void GetPrices(string storeAlias, out string normalPrice, out string salePrice)
        {
            normalPrice = InternalPurchaseManager.GetLocalizedItemPrice(storeAlias);
            salePrice = InternalPurchaseManager.GetLocalizedItemPrice(GetSaleAlias(storeAlias));
        }

        #endregion

        #region Callbacks

        private void OnDestroy()
        {
            // Unsubscribing from these static events stops a destroyed view from being called
            // back.
            PurchaseManager.PurchaseSuccessful -= OnPurchaseSuccessful;
            InternalPurchaseManager.OnClosePopupView -= OnClosePopupView;
        }

        #region Purchasing System Methods

        private void OnPurchaseSuccessful(string itemIdentifier)
        {
            // Only the sale alias counts, so a purchase of the normal-price item or any other item
            // is ignored. The equip sound plays only when UseSkin returns true.
            if (itemIdentifier.Equals(mPromotionalStoreItemAlias))
            {
                if (mStoreItem.UseSkin())
                {
                    SoundController.PlayEquipSound(mStoreItem);
                }
                mBoughtWithSuccess = true;
            }
        }
        #endregion
        private void OnClosePopupView()
        {
            // If the purchase popup closes without a successful sale, the offer stays open.
            if (mBoughtWithSuccess)
            {
                Close(true);
            }
        }

        #endregion

        #region IInputReceivable

        public override void OnStart()
        {
            PurchaseManager.PurchaseSuccessful += OnPurchaseSuccessful;
            InternalPurchaseManager.OnClosePopupView += OnClosePopupView;
        }

        public override bool OnEscapeKeyDown()
        {
            Close(false);
            return true;
        }

        public override void OnDataPackReceived(object dataPack)
        {
            SaleDatapack popupData = (SaleDatapack)dataPack;

            mStoreItem = popupData.StoreItem;
            mOnClose = popupData.OnClose;

            string titleKey = null;

            if (mStoreItem is HatStoreItem)
            {
                titleKey = HELM_TITLE_KEY;
            }

            string titleTemplate = LocalizationManager.GetText("INTERFACE", titleKey);

            // IsFirstTime picks between the first-time and last-time sale texts.
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_saleText), LocalizationManager.GetText("INTERFACE", popupData.IsFirstTime ? "SALE_FIRST_TIME_TEXT" : "SALE_LAST_TIME_TEXT").ToUpperInvariant(), true);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_skinTitle), string.Format(titleTemplate, mStoreItem.Name).ToUpperInvariant(), true);

            IBuyableItem item = mStoreItem;
            mStoreItemAlias = item.StoreAlias;
            mPromotionalStoreItemAlias = GetSaleAlias(mStoreItemAlias);

            string normalPrice;
            string salePrice;
            GetPrices(mStoreItemAlias, out normalPrice, out salePrice);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_skinSalePrice), salePrice, true);
            TextMeshFormatter.FormatTextMeshFollowingTemplate(new Tk2dTextMeshContainer(_skinNormalPrice), normalPrice, true);

            // Registered here instead of in Awake because the sale alias is known only after the
            // datapack arrives.
            RegisterButtonAction(_buyButton.name, (i) => { }, (i) => { InternalPurchaseManager.BeginPurchasing(mPromotionalStoreItemAlias); });
        }

        #endregion

        /// <summary>
        /// True only when the item's alias matches a durable good that has not been bought yet and
        /// both the normal and sale prices are non-empty; otherwise false.
        /// </summary>
        public static bool CanShow(SaleDatapack saleDatapack)
        {
             IBuyableItem item = saleDatapack.StoreItem;
            DurableGood durableGood = ShoppingManager.SearchBuyableGood<DurableGood>(item.StoreAlias);
            if (durableGood != null && !ShoppingManager.IsDurableGoodBuyed(durableGood))
            {
                string nomalPrice;
                string salePrice;
                GetPrices(item.StoreAlias, out nomalPrice, out salePrice);

                return !string.IsNullOrEmpty(nomalPrice) && !string.IsNullOrEmpty(salePrice);
            }
            return false;
        }
    }
}
