/*
 * Tests the settings panel: its slide sounds and music lowering, the layout of its buttons under
 * mute, and the mute and notification toggles. It also covers the requests its buttons print, the
 * hidden restore and clean-data buttons, and what the panel reports when it closes. Open
 * subscribes Report to the static close event. Report unsubscribes itself after the first call, so
 * one test's handler does not reach the next.
 */
using System.Linq;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Views;
using peldador.NotificationServices;
using peldador.Purchasing;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
    /// <summary>
    /// Null until the close event fires; then whether purchases were restored.
    /// </summary>
    private bool? mReported;

    private SettingsView Open()
    {
        SettingsView.OnCloseSettings += Report;
        GameObject view = ViewLoader.Instance.LoadView(ViewsNames.SettingsView);
        LayerManager.Instance.AddLayerOnTop(view);
        Program.Settle();
        return view.GetComponent<SettingsView>();
    }

    private void Report(bool restored)
    {
        mReported = restored;
        SettingsView.OnCloseSettings -= Report;
    }

    [Fact]
    public void OpeningPlacesTheAnchoredButtonsUnderMuteAndHidesRestoreAndCleanData()
    {
        Assert.Contains("sound: SlideForward", Printed(() => Open()));
        Assert.True(Object.FindObjectsOfType<AudioSource>().First(s => s.loop).volume < 1f);
        float mute = Part("MuteButton").position.y;
        // The three buttons sit in steps of 0.34 below mute: 0.34, 0.68 and 1.02.
        Assert.Equal(new[] { 0.34, 0.68, 1.02 },
            new[] { "NotificationButton", "GameCenterButton", "LorriTecButton" }.Select(b => System.Math.Round(mute - Part(b).position.y, 3)));
        Assert.False(Part("RestorePurchasesButton").gameObject.activeSelf || Part("CleanDataButton").gameObject.activeSelf);
    }

    [Fact]
    public void MuteAndNotificationButtonsToggleAndSave()
    {
        NotificationsCentral.ScheduledNotifications.Add("mine full");
        Open();
        Run("tap MuteButton");
        Run("tap NotificationButton");
        Assert.True(SoundController.IsMuted);
        Assert.False(SaveManagerAdditions.IsNotificationAllowed());
        // Turning notifications off clears every scheduled notification.
        Assert.Empty(NotificationsCentral.ScheduledNotifications);
        Assert.Equal("notifications_off", Part("NotificationButton").GetComponent<tk2dBaseSprite>().CurrentSprite.name);

        Run("tap NotificationButton");
        Assert.True(SaveManagerAdditions.IsNotificationAllowed());
    }

    [Fact]
    public void OtherGamesAndAchievementsAreAskedFor()
    {
        Open();
        Assert.Contains("open URL http://publisher.example/other-games", Printed(() => Run("tap LorriTecButton")));
        // The achievements button prints a request for the achievements screen.
        Assert.Contains("achievements screen asked", Printed(() => Run("tap GameCenterButton")));
    }

    [Theory]
    [InlineData("tap SettingsButton")]
    [InlineData("escape")]
    public void ClosingSlidesBackReleasesTheLockAndReportsNoRestore(string close)
    {
        SettingsView view = Open();
        Assert.Contains("sound: SlideBack", Printed(() => Run(close)));
        // Compared with == so that Unity's equality treats the destroyed component as null.
        Assert.True(view == null);
        Assert.Equal(1f, Object.FindObjectsOfType<AudioSource>().First(s => s.loop).volume);
        // Closing without a restore reports false.
        Assert.False(mReported);
    }

    [Fact]
    public void TheHiddenButtonsRestoreNothingAndDeleteEverythingThenQuit()
    {
        SoundController.IsMuted = true;
        Open();
        // These buttons start hidden, so they are turned on by hand before being tapped.
        Part("RestorePurchasesButton").gameObject.SetActive(true);
        Part("CleanDataButton").gameObject.SetActive(true);
        // Restoring with nothing in the paid list does not count as a restore when the panel
        // closes.
        Run("tap RestorePurchasesButton");
        Assert.Contains("quit asked", Printed(() => Run("tap CleanDataButton")));
        // Clean data also turns off the mute that was set before opening.
        Assert.False(SoundController.IsMuted);
        Run("escape");
        Assert.False(mReported);
    }

    [Fact]
    public void AFailedRestoreKeepsAnEarlierSuccessAndIsReportedWhenRemovedAnotherWay()
    {
        Open();
        PurchaseManager.PaidProducts.Add("helm01");
        InternalPurchaseManager.BeginRestoringAllPurchases();
        // The second restore, with nothing paid, fails but must not undo the first success.
        PurchaseManager.PaidProducts.Clear();
        InternalPurchaseManager.BeginRestoringAllPurchases();
        // Loading another scene removes the panel without its close button, and it still reports
        // the restore.
        Application.LoadLevel("Map");
        Assert.True(mReported);
    }
}
