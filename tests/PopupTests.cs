/*
 * Tests the generic popup: button layout for two and three buttons, the close button and its
 * timeout, how back is handled, the pooled hourglass, and the notification-permission dialog built
 * on it. Show adds a popup whose buttons carry labels B0, B1 and so on. Their callbacks record
 * those labels in mPressed, and Show waits for the popup to open before returning.
 */
using System.Collections.Generic;
using System.Linq;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Views;
using peldador.NotificationServices;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// Labels of the popup buttons pressed, in order.
    /// </summary>
    private readonly List<string> mPressed = new List<string>();

    private PopupView Show(PopupType type, int buttons, bool backOnFirst = false)
    {
        PopupView popup = ViewLoader.Instance.LoadView(ViewsNames.PopupView).GetComponent<PopupView>();
        // When backOnFirst is set, the first button is the one back triggers.
        PopupDatapack.ButtonDefinition[] definitions = Enumerable.Range(0, buttons)
            .Select(i => new PopupDatapack.ButtonDefinition("B" + i, () => mPressed.Add("B" + i), backOnFirst && i == 0)).ToArray();
        LayerManager.Instance.AddLayerOnTop(popup.gameObject, true, new PopupDatapack(type, PopupSizes.Tiny, "Text", definitions));
        // Half a second lets the popup finish opening before it is read or tapped.
        Program.Wait(0.5f);
        return popup;
    }

    private static float X(string name)
    {
        return Part(name).localPosition.x;
    }

    [Theory]
    [InlineData("tap Button1", true)]
    [InlineData("tap Button0", false)]
    [InlineData("escape", false)]
    public void NotificationDialogSavesTheAnswerAndLeaves(string answer, bool allowed)
    {
        // A scheduled notification lets the test see whether a refusal clears the schedule.
        NotificationsCentral.ScheduledNotifications.Add("mine full");
        bool? reported = null;
        NotificationPermissionDialogCreator.ShowDialog(a => reported = a);
        Program.Wait(0.5f);
        Assert.Equal(new[] { "NO", "YES" }, new[] { "Button0", "Button1" }.Select(b => Part(b).GetComponentInChildren<tk2dTextMesh>().text));

        Run(answer);

        Assert.Equal(allowed, reported);
        Assert.Equal(allowed, SaveManagerAdditions.IsNotificationAllowed());
        // Allowing keeps the one scheduled notification; refusing, by button or by escape, clears
        // it.
        Assert.Equal(allowed ? 1 : 0, NotificationsCentral.ScheduledNotifications.Count);
        Assert.Null(Top);
        // The schedule is static, so it is emptied for the tests that follow.
        NotificationsCentral.ScheduledNotifications.Clear();
    }

    [Fact]
    public void HourglassComesOnTopAndIsReusedFromItsPool()
    {
        Show(PopupType.SimpleMessage, 0);
        Run("hourglass on");
        GameObject hourglass = Top;
        Assert.Equal("MiniLoadingView", hourglass.name);

        Run("hourglass off");
        // Hiding takes the hourglass off the layers and deactivates it without destroying it, so
        // the next show reuses the same object.
        Assert.DoesNotContain(hourglass, LayerManager.Instance.Layers);
        Assert.False(hourglass.activeSelf);

        Run("hourglass on");
        Assert.Same(hourglass, Top);
    }

    [Fact]
    public void TwoButtonsSitLeftAndRightAndTheThirdIsHidden()
    {
        Show(PopupType.TwoButtons, 2);
        Assert.True(X("Button0") < 0 && X("Button1") > 0);
        // Inactive children are not returned, so a count of 2 means the third button is hidden.
        Assert.Equal(2, Top.GetComponentsInChildren<PopupButton>().Length);

        Run("tap Button1");
        Assert.Equal(new[] { "B1" }, mPressed);
    }

    [Fact]
    public void ThreeButtonsSitLeftCentreAndRight()
    {
        Show(PopupType.ThreeButtons, 3);
        // With three buttons, the middle one sits exactly at the centre.
        Assert.True(X("Button0") < 0 && X("Button1") == 0 && X("Button2") > 0);
        Assert.Equal(3, Top.GetComponentsInChildren<PopupButton>().Length);
    }

    [Fact]
    public void OnlyASimpleMessageShowsCloseAtOnceAndBackClosesIt()
    {
        Show(PopupType.TwoButtons, 2);
        Run("escape");
        // A two-button popup has no close button at first, so back leaves it open.
        Assert.NotNull(Top);

        Show(PopupType.SimpleMessage, 0);
        Run("escape");
        // The simple message closes on back, which leaves only the two-button popup.
        Assert.Single(LayerManager.Instance.Layers);
    }

    [Fact]
    public void BackRunsTheRespondingButtonFirst()
    {
        PopupView popup = Show(PopupType.TwoButtons, 2, true);
        popup.SetCloseButtonVisibility(true);
        Run("escape");
        // Back runs the responding button even though a close button is visible, and the popup
        // stays on top.
        Assert.Equal(new[] { "B0" }, mPressed);
        Assert.Same(popup.gameObject, Top);
    }

    [Fact]
    public void CloseButtonTimeoutRevealsItAndASecondCallRestartsIt()
    {
        PopupView popup = Show(PopupType.TwoButtons, 2);
        GameObject close = Part("CloseButton").gameObject;
        popup.SetCloseButtonTimeout(1f);
        Program.Wait(0.6f);
        // Called again 0.6 seconds in, which restarts the one-second wait.
        popup.SetCloseButtonTimeout(1f);
        Program.Wait(0.6f);
        // This is 1.2 seconds after the first call but only 0.6 after the restart, so the button
        // is still hidden.
        Assert.False(close.activeSelf);
        Program.Wait(0.5f);
        // Now 1.1 seconds after the restart, the button has appeared.
        Assert.True(close.activeSelf);

        Run("tap CloseButton");
        Assert.Null(Top);
    }
}
