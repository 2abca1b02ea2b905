/*
 * Exercises the world map: the first-run introduction, dragging within bounds, starting a level
 * from a flag, the exit question, the settings and store overlays, the review button, and the
 * new-flag animation that hides the HUD. OpenMap marks the introduction as seen so the other tests
 * start on the plain map. Hud is the exact layer list expected once nothing sits over the map.
 * Scroll position is read through MapCentre, which negates the map root's local position.
 */
using System.Linq;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Map;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Levels.Identification;
using peldador.Utils.LayerSystem;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    /// <summary>
    /// Layer names in the order LayerManager lists them when only the map and its HUD are up.
    /// </summary>
    private static readonly string[] Hud = { "MapIndicatorsView", "Map", "GuiMapView" };

    private static string[] LayerNames
    {
        get { return LayerManager.Instance.Layers.Select(l => l.name).ToArray(); }
    }

    private static Vector3 MapCentre
    {
        // The root moves opposite to the view, so negating its position gives the point the map is
        // centred on.
        get { return Vector3.zero - Find("MapRoot").localPosition; }
    }

    private static Transform Find(string name)
    {
        return Object.FindObjectsOfType<Transform>().First(t => t.name == name);
    }

    private static bool Shows(string name)
    {
        // Searches only objects under a current layer, and skips inactive ones, as
        // GetComponentsInChildren does by default.
        return LayerManager.Instance.Layers.SelectMany(l => l.GetComponentsInChildren<Transform>()).Any(t => t.name == name);
    }

    private static void OpenMap()
    {
        // Without this, the king's introduction would open over the map first.
        SaveManagerAdditions.SetShowedIntroduction(true);
        Load("Map");
    }

    [Fact]
    public void TheFirstRunTypesTheKingsIntroductionAndOkDismissesItForGood()
    {
        Assert.Contains("sound: MapMusic", Printed(() => Load("Map")));
        string typed = Top.GetComponentsInChildren<tk2dTextMesh>().Single().text;
        // Read straight after loading, the introduction is still being typed, so only part of the
        // text is shown.
        Assert.True(typed.Length > 0 && typed.Length < 60);

        Run("tap KingChatOk");
        // The first Ok finishes the typing and the chat stays open; only the second Ok dismisses
        // it.
        Assert.Equal("KingChatView", Top.name);
        Run("tap KingChatOk");
        Assert.Equal(Hud, LayerNames);
        Assert.True(SaveManagerAdditions.ShowedIntroduction());
    }

    [Fact]
    public void DragScrollsTheMapWithinItsBoundsAndATapAfterItOpensNothing()
    {
        OpenMap();
        // -9.5 is the starting centre, and also the lower x bound that the last drag reaches.
        Assert.Equal(-9.5f, MapCentre.x, 3);
        Run("drag 100 0");
        // A 100-pixel drag moves the centre 2 units, from -9.5 to -11.5.
        Assert.Equal(-11.5f, MapCentre.x, 3);
        Run("drag 100000 100000");
        // A huge drag is clamped at the far corner, (-89.5, -53.5), and the reverse drag at (-9.5,
        // -5.5).
        Assert.Equal(new[] { -89.5f, -53.5f }, new[] { MapCentre.x, MapCentre.y });
        Run("drag -100000 -100000");
        Assert.Equal(new[] { -9.5f, -5.5f }, new[] { MapCentre.x, MapCentre.y });

        Vector3 flag = Object.FindObjectOfType<MapView>().camera.WorldToScreenPoint(Find("Level_1_1").position);
        Input.QueueTouch(flag, TouchPhase.Began);
        // A 5-pixel move between down and up makes this a drag rather than a tap, so the flag must
        // not open its level.
        Input.QueueTouch(flag + new Vector3(5, 0, 0), TouchPhase.Moved);
        Input.QueueTouch(flag, TouchPhase.Ended);
        Program.Settle();
        Assert.Equal("Map", Application.loadedLevelName);
    }

    [Fact]
    public void TappingTheFirstFlagClearsTheInstructionAndCountersAndStartsIt()
    {
        OpenMap();
        // Seeded so the test can show that starting a level from a flag clears the skip counter.
        PlayerPrefs.SetInt("SKIP_COUNTER", 2);
        string printed = Printed(() => Run("tap Level_1_1"));
        Assert.Contains("sound: FlagClick", printed);
        Assert.Contains("sound: GameStart", printed);
        Assert.Equal("Level_1_1", Application.loadedLevelName);
        Assert.False(SaveManagerAdditions.NeedsToInstructFlag());
        Assert.Equal(0, PlayerPrefs.GetInt("SKIP_COUNTER"));
    }

    [Fact]
    public void EscapeAsksToExitNoOrEscapeTakesItAwayAndYesQuits()
    {
        OpenMap();
        Run("escape");
        // Button0 answers no and closes the question. Escape then opens it again and a second
        // escape closes it, leaving the HUD on top.
        Run("tap Button0");
        Run("escape");
        Run("escape");
        Assert.Equal("GuiMapView", Top.name);
        Run("escape");
        Assert.Contains("quit asked", Printed(() => Run("tap Button1")));
    }

    [Fact]
    public void SettingsAndTheStoreOpenAndCloseOverTheMap()
    {
        OpenMap();
        Run("tap SettingsButton");
        Assert.Equal("SettingsView", Top.name);
        Run("escape");
        Assert.Equal(Hud, LayerNames);

        Run("tap StoreButton");
        // The store lists the three hats by name.
        Assert.Equal(new[] { "Iron Helm", "Feathered Cap", "Golden Crown" }, Top.GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text));
        // A flag animation queued while the store is open keeps the HUD hidden after the store
        // closes, until the animation has played.
        FlagAnimationSetter.Instance.QueueFlagAnimation(new LevelIdentification(0, 0));
        Run("tap StoreCloseButton");
        Assert.DoesNotContain("GuiMapView", LayerNames);
        Run("wait 1");
        Assert.Equal("GuiMapView", Top.name);
    }

    [Fact]
    public void TheReviewButtonShowsWithItsBadgeUntilSure()
    {
        OpenMap();
        // The badge is up before the review button has ever been used.
        Assert.True(Shows("ReviewBadge"));
        Run("tap ReviewButton");
        Run("tap CloseButton");
        Assert.True(Shows("ReviewButton") && !Shows("ReviewBadge"));
        // Opening and closing the review once retires the badge, and that is saved.
        Assert.False(SaveManagerAdditions.NeedsToInstructReviewButton());
        Run("tap ReviewButton");
        Run("tap Button1");
        // Choosing Sure removes the review button from the map.
        Assert.False(Shows("ReviewButton"));
    }

    [Fact]
    public void TheDiamondsCounterShowsTheDiamonds()
    {
        OpenMap();
        // A fresh save starts with 20 diamonds.
        Assert.Equal("20", Top.GetComponentsInChildren<tk2dTextMesh>().Single().text);
    }

    [Fact]
    public void ANewFlagAppearsWithTheHudHiddenThenTheHudComesBackOnce()
    {
        SaveManagerAdditions.SetBroadcastedFirstSessionClosedTheGameOrOpenedLevel(false);
        // Level_1_2 is marked unlocked and its flag animation queued, so the map opens playing the
        // new flag.
        PlayerPrefs.SetString("Level_1_2.State", "Unlocked");
        FlagAnimationSetter.Instance.QueueFlagAnimation(new LevelIdentification(0, 1));
        OpenMap();
        Assert.True(Shows("Level_1_2"));
        Assert.DoesNotContain("GuiMapView", LayerNames);
        Run("drag 100 0");
        // Drags are ignored while the flag animation runs, so the centre stays at its start.
        Assert.Equal(-9.5f, MapCentre.x, 3);

        Run("wait 1");
        // The HUD comes back exactly once after the animation, not duplicated.
        Assert.Equal(1, LayerNames.Count(n => n == "GuiMapView"));
        Assert.Single(Object.FindObjectsOfType<peldador.MedievalToyWars.Analytics.FirstSessionClosedTheGameOrOpenedFirstLevelListener>());
        // The first-session flag was reset above, so opening a level from the map logs
        // OpenedLevel.
        Assert.Contains("OpenedLevel", Printed(() => Run("tap Level_1_2")));
    }
}
