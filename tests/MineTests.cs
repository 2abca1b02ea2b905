/*
 * Checks the mine-unlock message: the reward and collection time it shows, the king's typed text,
 * the aura, closing through each route, and the music lowering it holds while open. Open stacks a
 * message for one mine with 50 diamonds every 90 minutes, and its close action adds to mClosed.
 */
using System.Linq;
using peldador.MedievalToyWars.Views;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

public class MineTests : GameTest
{
    /// <summary>
    /// Counts how many times any opened message has run its close action.
    /// </summary>
    private int mClosed;

    private static float MusicVolume
    {
        get { return Object.FindObjectsOfType<AudioSource>().First(s => s.loop).volume; }
    }

    private void Open(int mine)
    {
        LayerManager.Instance.AddLayerOnTop(ViewLoader.Instance.LoadView(ViewsNames.MineUnlockView), true,
            new MineUnlockDatapack(new MineIdentification(mine), 50, 90, () => mClosed++));
        Program.Settle();
    }

    [Fact]
    public void ShowsTheRewardAndTimeThenTheKingTypesAndTheAuraGrows()
    {
        Open(2);
        Assert.Equal("50", Text("DiamondQuantity"));
        // 90 minutes is shown as 1:30.
        Assert.Equal("EACH 1:30 HOURS", Text("UnlockedTimeText"));
        Assert.True(MusicVolume < 1f);
        Run("wait 2");
        Assert.Equal(LocalizationManager.GetText("KING", "OPENED_MINE_2_TEXT"), Text("KingChatText"));
        // After two seconds the king has finished typing and the outer aura has grown to full
        // scale.
        Assert.Equal(1f, Part("OuterAura").GetComponent<tk2dSprite>().scale.x);
    }

    [Theory]
    [InlineData("tap KingChatOk")]
    [InlineData("tap MineCloseButton")]
    [InlineData("escape")]
    public void OkCompletesTheTextThenClosingRunsTheCloseActionOnce(string close)
    {
        Open(1);
        Run("tap KingChatOk");
        Assert.Equal(LocalizationManager.GetText("KING", "OPENED_MINE_1_TEXT"), Text("KingChatText"));
        Run(close);
        // The second close finds nothing to close, so the action count stays at 1.
        Run(close);
        Assert.Equal(1, mClosed);
        Assert.Null(Top);
        Assert.Equal(1f, MusicVolume);
    }

    [Theory]
    [InlineData(45, "0:45")]
    [InlineData(120, "2:00")]
    [InlineData(1570, "26:10")]
    public void GameHoursCountWholeHoursAndMinutes(int minutes, string shown)
    {
        // Hours are not wrapped at 24, so 1570 minutes is 26 hours and 10 minutes; minutes stay
        // two digits, as in 2:00.
        Assert.Equal(shown, new System.TimeSpan(0, minutes, 0).ToGameHoursStringFormat());
    }

    [Fact]
    public void TwoMessagesOpenedAndClosedLeaveTheMusicUp()
    {
        Open(1);
        Open(3);
        Run("escape");
        Run("escape");
        // With two messages stacked, two escapes do not close both, and the music stays lowered.
        Assert.True(MusicVolume < 1f);
        Run("escape");
        Run("escape");
        Assert.Equal(2, mClosed);
        Assert.Equal(1f, MusicVolume);
    }
}
