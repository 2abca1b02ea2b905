/*
 * Tests the review dialog: its layout, with the stars image above the text, and the Later, Sure
 * and close answers. It also checks what each answer logs and saves, and how much taller the stars
 * make the popup. Show opens the dialog with a callback that stores the last choice and counts
 * calls, so a test can see both the final answer and how many answers arrived.
 */
using System.Linq;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Views;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Review;
using UnityEngine;
using Xunit;

public class ReviewTests : GameTest
{
    private ReviewChoice? mChoice;
    private int mCalls;

    private void Show()
    {
        ReviewDialogCreator.ShowReviewDialog(choice =>
        {
            mChoice = choice;
            mCalls++;
        });
        Program.Settle();
    }

    [Fact]
    public void TheDialogShowsTextUnderStarsLaterLeftSureRightAndClose()
    {
        Show();
        // The expected text comes from the same provider the dialog uses.
        Assert.Equal(ReviewTextProvider.GetReviewText(), Text("Text"));
        Assert.True(Part("5Stars").position.y > Part("Text").position.y);
        Assert.Equal(new[] { "LATER", "SURE" }, new[] { "Button0", "Button1" }.Select(b => Part(b).GetComponentInChildren<tk2dTextMesh>().text));
        Assert.True(Part("Button0").position.x < Part("Button1").position.x);
        Assert.True(Part("CloseButton").gameObject.activeSelf);
    }

    [Fact]
    public void LaterLogsClosesAndReportsLaterAndTheGameMayAskAgain()
    {
        Load("Level_1_3");
        Show();
        // The log names the highest level played, here the loaded Level_1_3.
        Assert.Contains("analytics: ClickedReviewButton HigherLevelPlayed=Level_1_3 Choice=Later", Printed(() => Run("tap Button0")));
        Assert.Null(Top);
        Assert.Equal(ReviewChoice.Later, mChoice);
        Assert.False(SaveManagerAdditions.ShouldNeverOfferReview());
        // Closing must remove the stars sprite along with the popup.
        Assert.DoesNotContain(Object.FindObjectsOfType<tk2dSprite>(), s => s.name == "5Stars");
    }

    [Fact]
    public void SureOpensTheReviewPageAndNeverAsksAgain()
    {
        Show();
        string printed = Printed(() => Run("tap Button1"));
        Assert.Contains("open URL https://store.example/medieval-toy-wars/review", printed);
        // With no level played, the log reads none.
        Assert.Contains("HigherLevelPlayed=none Choice=Sure", printed);
        Assert.True(SaveManagerAdditions.ShouldNeverOfferReview());
        Assert.Equal(ReviewChoice.Sure, mChoice);
        Assert.Null(Top);
    }

    [Fact]
    public void TheCloseButtonReportsNoChoiceEvenAfterAnEarlierLater()
    {
        Show();
        Run("tap Button0");
        Show();
        Run("tap CloseButton");
        // Close reports no choice, overwriting the earlier Later, while the call count shows that
        // both answers arrived.
        Assert.Null(mChoice);
        Assert.Equal(2, mCalls);
        Assert.Null(Top);
    }

    [Fact]
    public void ThePopupGrowsByTheStarsHeightAndTheirMargins()
    {
        Show();
        float withStars = Part("Background").gameObject.GetSize().y;
        GameObject plain = ViewLoader.Instance.LoadView(ViewsNames.PopupView);
        LayerManager.Instance.AddLayerOnTop(plain, true,
            new PopupDatapack(PopupType.TwoButtons, PopupSizes.Medium, ReviewTextProvider.GetReviewText(), new PopupDatapack.ButtonDefinition("A", null), new PopupDatapack.ButtonDefinition("B", null)));
        float withoutStars = Part("Background").gameObject.GetSize().y;
        // The review popup is expected to be 0.49 taller than a plain two-button popup with the
        // same text.
        Assert.Equal(0.5f - 0.04f + 0.03f, withStars - withoutStars, 3);
    }
}
