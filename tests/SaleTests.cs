/*
 * Tests the hat sale view: what it shows, when it may be shown, what a paid, unpaid or unrelated
 * purchase does, and how closing is reported. PurchaseManager's paid products and localized prices
 * are static collections that the tests fill to decide each purchase and price. The constructor
 * empties them, and xUnit builds a new instance for each test. Open shows the sale for helm01 and
 * stores the callback's answer in mBought.
 */
using peldador.MedievalToyWars.Store;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Finance.Shopping;
using peldador.Purchasing;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

public class SaleTests : GameTest
{
    /// <summary>
    /// Null until the sale reports; then true if bought, false if closed without buying.
    /// </summary>
    private bool? mBought;

    public SaleTests()
    {
        PurchaseManager.PaidProducts.Clear();
        PurchaseManager.LocalizedPrices.Clear();
    }

    private static SaleDatapack Sale(string alias, System.Action<bool> onClose = null)
    {
        // Looks the hat up by store alias; an unknown alias gives a null item.
        return new SaleDatapack(System.Array.Find(HatStoreItem.ALL, hat => hat.StoreAlias == alias), onClose, true);
    }

    private void Open()
    {
        LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.SaleView), true, Sale("helm01", bought => mBought = bought));
        Program.Settle();
    }

    [Fact]
    public void TheSaleShowsItsTextsAndTheEmptyPricesAndCannotShowWithoutPrices()
    {
        // With no localized prices, the sale may not be shown.
        Assert.False(SaleView.CanShow(Sale("helm01")));
        Open();
        Assert.Equal("SPECIAL OFFER!", Text("SaleText"));
        Assert.Equal("HELM: IRON HELM", Text("SkinTitle"));
        // Both prices are empty because no price is known.
        Assert.Equal("", Text("NormalPrice") + Text("SalePrice"));
    }

    [Fact]
    public void AnUnpaidPurchaseShowsTheFailureAndTheSaleStaysOpen()
    {
        Open();
        // The sale product's alias is the hat's alias with _Sale appended, and here it is not in
        // the paid list.
        Assert.Contains("purchase helm01_Sale: unpaid", Printed(() => Run("tap BuyButton")));
        Assert.Equal("The purchase could not be completed.", Text("Text"));
        Run("tap CloseButton");
        // Closing the failure message leaves the sale open and reports nothing.
        Assert.Equal("SaleView", Top.name);
        Assert.Null(mBought);
    }

    [Theory]
    [InlineData("tap SaleCloseButton")]
    [InlineData("escape")]
    public void ClosingReportsNotBought(string close)
    {
        Open();
        Run(close);
        Assert.Null(Top);
        Assert.False(mBought);
    }

    [Fact]
    public void CanShowOnlyForAHatNotOwnedWithBothPricesKnown()
    {
        PurchaseManager.LocalizedPrices["helm01"] = "$2";
        // The normal price alone is not enough; the _Sale price must also be known, and owning the
        // hat blocks the sale again.
        Assert.False(SaleView.CanShow(Sale("helm01")));
        PurchaseManager.LocalizedPrices["helm01_Sale"] = "$1";
        Assert.True(SaleView.CanShow(Sale("helm01")));
        ShoppingManager.SetDurableGoodBuyed(ShoppingManager.SearchBuyableGood<DurableGood>("helm01"));
        Assert.False(SaleView.CanShow(Sale("helm01")));
    }

    [Fact]
    public void APaidSaleEquipsTheHatAndClosesOnceTheOutcomeCloses()
    {
        PurchaseManager.PaidProducts.Add("helm01_Sale");
        Open();
        Assert.Contains("sound: Equip", Printed(() => Run("tap BuyButton")));
        Assert.Equal("helm01", PlayerPrefs.GetString("EquippedSkin"));
        // The purchase equips the hat, but the sale reports only after its outcome message is
        // closed.
        Assert.Null(mBought);
        Run("tap CloseButton");
        Assert.True(mBought);
        Assert.Null(Top);
    }

    [Fact]
    public void APurchaseOfAnotherAliasIsIgnored()
    {
        PurchaseManager.PaidProducts.Add("helm02");
        Open();
        // A completed purchase under a different alias must not be taken as the sale's own.
        InternalPurchaseManager.BeginPurchasing("helm02");
        Program.Settle();
        Run("tap CloseButton");
        Assert.Equal("SaleView", Top.name);
        Assert.Equal("", PlayerPrefs.GetString("EquippedSkin"));
    }
}
