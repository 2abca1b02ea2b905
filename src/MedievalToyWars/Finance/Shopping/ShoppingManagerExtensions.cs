/*
 * Store helpers. A diamond price is read from ShoppingManager's price table by package key. The
 * not-enough-diamonds message is a tiny simple-message popup with localised text, added on top of
 * the layers. ShopPackages lists one package, Skip.
 */
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Finance.Shopping;
using peldador.Utils;
using peldador.Utils.LayerSystem;

namespace peldador.MedievalToyWars.Finance.Shopping
{
    public enum ShopPackages
    {
        Skip
    }

    public class Price
    {
        public float Amount { get; set; }
    }

    public static class ShoppingManagerExtensions
    {
        public static Price GetPriceInDiamonds(string package)
        {
            return new Price { Amount = ShoppingManager.PRICES[package] };
        }

        /// <summary>A message saying there are not enough diamonds.</summary>
        public static void ShowDefaultCantBuyMessage()
        {
            LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.PopupView), true,
                new PopupDatapack(PopupType.SimpleMessage, PopupSizes.Tiny, LocalizationManager.GetText("INTERFACE", "NOT_ENOUGH_DIAMONDS_TEXT")));
        }
    }
}
