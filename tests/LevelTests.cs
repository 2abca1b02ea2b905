/*
 * Covers level play outside the end screen: loading a scene through the loading view, the pause
 * menu and its buttons, muting, the music-lowering locks, parsing level names and the code-driven
 * text colour animations. Most tests load a level, open pause with a scripted command, then read
 * the top layer, the physics pause flag and the music volume. The music is taken to be the looping
 * audio source, and a volume below 1 is how the tests detect that it has been lowered.
 */
using System.Linq;
using peldador.MedievalToyWars;
using peldador.MedievalToyWars.Views;
using peldador.NewToyWars.Levels;
using peldador.NewToyWars.Levels.Identification;
using peldador.NewToyWars.Loading;
using peldador.tk2d.Animations;
using peldador.Utils;
using peldador.Utils.LayerSystem;
using peldador.Utils.Pause;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    private static AudioSource Music
    {
        // Takes the first looping source as the music; a scene with none would make First throw.
        get { return Object.FindObjectsOfType<AudioSource>().First(source => source.loop); }
    }

    [Fact]
    public void LoadingShowsTheLoadingViewAndBlocksInputUntilBuilt()
    {
        Load("Level_1_1");
        bool loaded = false;
        LoadingManager.LoadAnotherScene("Level_1_2", () => loaded = true);
        // After 0.2 seconds the scene is still being built, so the callback has not run and input
        // is still blocked.
        Program.Wait(0.2f);
        Assert.False(loaded);
        Assert.False(LayerManager.Instance.ListenInputs);
        // The loading view's camera must draw above every layer so nothing shows through while
        // loading.
        Assert.True(Object.FindObjectOfType<LoadingView>().camera.depth > LayerManager.Instance.GetCurrentMaxDepth());

        // Settle lets loading complete: the callback fires, the loading view is removed and input
        // comes back.
        Program.Settle();
        Assert.True(loaded);
        Assert.Null(Object.FindObjectOfType<LoadingView>());
        Assert.True(LayerManager.Instance.ListenInputs);
        // Level_1_2 is identification (0, 1).
        Assert.Equal(new LevelIdentification(0, 1), Object.FindObjectOfType<BaseLevelController>().LevelIdentification);
    }

    [Fact]
    public void ThePauseMenuPausesLowersAndClosesAgain()
    {
        Load("Level_1_2");
        Assert.Contains("sound: SlideForward", Printed(() => Run("pause")));
        Assert.Equal("LEVEL 2", Top.GetComponentsInChildren<tk2dTextMesh>().Single().text);
        Assert.True(PhysicsPauseManager.Instance.IsPaused);
        // Opening pause lowers the music; closing it must bring the volume back to exactly 1.
        Assert.True(Music.volume < 1f);

        Assert.Contains("sound: SlideBack", Printed(() => Run("tap PlayButton")));
        Assert.Null(Top);
        Assert.False(PhysicsPauseManager.Instance.IsPaused);
        Assert.Equal(1f, Music.volume);

        Run("pause");
        // Escape closes the pause menu just as the play button does.
        Run("escape");
        Assert.Null(Top);
    }

    [Fact]
    public void TheMuteButtonTurnsTheSoundOffAndOnAndIsSaved()
    {
        Load("Level_1_1");
        Run("pause");
        Run("tap MuteButton");
        Assert.True(SoundController.IsMuted);
        // The last sprite in the menu is the mute button's.
        Assert.Equal("sound_off", Top.GetComponentsInChildren<tk2dBaseSprite>().Last().CurrentSprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundMuted"));
        // While muted, the slide-back sound on closing prints nothing.
        Assert.DoesNotContain("sound:", Printed(() => Run("tap PlayButton")));

        Run("pause");
        Run("tap MuteButton");
        Assert.False(SoundController.IsMuted);
    }

    [Theory]
    [InlineData("RetryButton", "Level_2_3")]
    [InlineData("MapButton", "Map")]
    public void RetryAndMapLoadTheirScenes(string button, string scene)
    {
        Load("Level_2_3");
        Run("pause");
        Run("tap " + button);
        Assert.Equal(scene, Application.loadedLevelName);
        // Leaving from pause must remove the pause layer and unpause physics, or the new scene
        // would start frozen.
        Assert.DoesNotContain("PauseView", LayerManager.Instance.Layers.Select(l => l.name));
        Assert.False(PhysicsPauseManager.Instance.IsPaused);
    }

    [Fact]
    public void TheLevelLabelCountsFromOneInItsChapter()
    {
        Load("Level_2_1");
        Run("pause");
        // Level_2_1 reads LEVEL 1, because the number restarts in each chapter.
        Assert.Equal("LEVEL 1", Top.GetComponentsInChildren<tk2dTextMesh>().Single().text);
    }

    [Fact]
    public void TheMusicStaysLowerWhileAnyLockIsHeld()
    {
        SoundController.AddLowerVolumeLock();
        SoundController.AddLowerVolumeLock();
        // Locks are counted: after two adds and one remove, one is still held, so the music stays
        // lowered until the last one is removed.
        SoundController.RemoveLowerVolumeLock();
        Assert.True(Music.volume < 1f);
        SoundController.RemoveLowerVolumeLock();
        Assert.Equal(1f, Music.volume);
    }

    [Fact]
    public void SceneAndLevelNamesRoundTrip()
    {
        LevelIdentification level = new LevelIdentification(1, 2);
        // Zero-based chapter 1, level 2 becomes Level_2_3, each index plus one; a scene name that
        // is not a level gives null.
        Assert.Equal("Level_2_3", LevelNameProcessor.GetSceneNameOfLevel(level));
        Assert.Equal(level, LevelNameProcessor.GetLevelOfSceneName("Level_2_3"));
        Assert.Null(LevelNameProcessor.GetLevelOfSceneName("Map"));
    }

    [Fact]
    public void AnAnimationEndsOnceAndRestartsAfterItWasStopped()
    {
        tk2dTextMesh text = new GameObject("Text").AddComponent<tk2dTextMesh>();
        // A half-second animation; the assertions expect red to end at 0 and to be above 0.5 just
        // after a restart.
        Tk2dTextColorAnimation animation = new Tk2dTextColorAnimation(new[] { 0.5f }, new[] { new Color(0, 0, 0) }, Color.white, false);
        int ended = 0;
        animation.AnimationEnded += (sender, e) => ended++;
        CodeAnimationManager.Instance.ActivateAnimation(animation, text);
        Program.Wait(1f);
        Assert.Equal(1, ended);
        Assert.Equal(0f, text.color.r);

        CodeAnimationManager.Instance.ActivateAnimation(animation, text);
        Program.Wait(0.1f);
        // Stopping 0.1 seconds into the restart leaves red above 0.5, short of the end colour, and
        // the stopped run does not raise the ended event.
        CodeAnimationManager.Instance.StopAndRemoveAnimation(animation);
        Assert.True(text.color.r > 0.5f);
        CodeAnimationManager.Instance.ActivateAnimation(animation, text);
        Program.Wait(1f);
        // The same instance runs to its end again after being stopped, which brings the count to
        // 2.
        Assert.Equal(2, ended);
    }
}
