// Scene flow — every scene change through SceneLoader with its cover (fade, door or none), the
// previous and current scene names, and the scene music that waits for the cover to open.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test drives the sceneLoader held by GlobalUi and reads the engine's active scene name and
/// log to see when a scene really changed.
/// </summary>
public class SceneFlowTests : GameTest
{
    [Fact]
    public void EverySceneChangeLoadsItsSceneBehindItsCover()
    {
        LoadGameDataAndSave();
        SceneManager.LoadScene("Logo");
        StepFrames(1);
        SceneLoader loader = GlobalUi.Instance.sceneLoader;
        // Each entry pairs a call with the scene it must reach and the cover it must show, and
        // entries run in order, so each scene becomes the next entry's previous one.
        var changes = new (Action go, string scene, SceneLoader.TransitionType cover)[]
        {
            (() => loader.GotoTitle(), "Title", SceneLoader.TransitionType.FadeInOut),
            (() => loader.GotoCutScene(), "CutScene", SceneLoader.TransitionType.FadeInOut),
            (() => loader.GotoMainMenu(SceneLoader.TransitionType.Door), "MainMenu", SceneLoader.TransitionType.Door),
            (() => loader.GotoGamePlay(SceneLoader.TransitionType.Door, "Waltz"), "GamePlay", SceneLoader.TransitionType.Door),
            (() => loader.GotoGameResult(), "GameResult", SceneLoader.TransitionType.None),
            (() => loader.GotoMainMenu(SceneLoader.TransitionType.FadeInOut), "MainMenu", SceneLoader.TransitionType.FadeInOut),
            (() => loader.GotoBonusStage(), "BonusStage", SceneLoader.TransitionType.None),
            (() => loader.GotoStaffRoll(), "StaffRoll", SceneLoader.TransitionType.None),
            (() => loader.GotoLogo(), "Logo", SceneLoader.TransitionType.None),
        };

        // Starts as the Logo scene loaded above, and each pass then checks prevSceneName against
        // it.
        string previous = "Logo";
        foreach (var change in changes)
        {
            change.go();
            if (change.cover != SceneLoader.TransitionType.None)
            {
                // Two frames let a covered change show its cover while the old scene is still
                // active, so a load that skipped the cover fails here.
                StepFrames(2);
                Assert.Equal(previous, StandInEngine.ActiveSceneName);
                // The fade image and the door are each shown only for their own cover type, never
                // both at once.
                Assert.Equal(change.cover == SceneLoader.TransitionType.FadeInOut, loader.fadeImage.gameObject.activeSelf);
                Assert.Equal(change.cover == SceneLoader.TransitionType.Door, loader.doorAnimator.gameObject.activeSelf);
            }
            // StepUntil waits out the load, however many frames it takes.
            StepUntil(() => StandInEngine.ActiveSceneName == change.scene);
            Assert.Equal(change.scene, loader.currentSceneName);
            Assert.Equal(previous, loader.prevSceneName);
            // An uncovered change shows neither the fade image nor the door, even after it lands.
            if (change.cover == SceneLoader.TransitionType.None)
            {
                Assert.False(loader.fadeImage.gameObject.activeSelf);
                Assert.False(loader.doorAnimator.gameObject.activeSelf);
            }
            previous = change.scene;
        }
        // The stage given to GotoGamePlay is still kept after every later change in the table.
        Assert.Equal("Waltz", Global.Instance.stageId);
    }

    [Fact]
    public void MusicWaitsForTheCoverToOpenAndASecondChangeDuringOneIsIgnored()
    {
        LoadGameDataAndSave();
        SceneManager.LoadScene("Title");
        StepFrames(1);
        SceneLoader loader = GlobalUi.Instance.sceneLoader;
        AudioSource music = SoundManager.Instance.musicObject.GetComponent<AudioSource>();

        // The title's start button, tapped twice: the door closes once, the second change is dropped.
        loader.GotoMainMenu(SceneLoader.TransitionType.Door);
        // Two frames put the door transition in progress, so the next call lands during it.
        StepFrames(2);
        loader.GotoCutScene();
        StepUntil(() => StandInEngine.ActiveSceneName != "Title");
        // Sixty more frames give a queued CutScene load time to show up, so the MainMenu check
        // proves it was dropped.
        StepFrames(60);
        Assert.Equal("MainMenu", loader.currentSceneName);
        Assert.Contains(StandInEngine.Log, line => line.Contains("CutScene ignored"));

        // The main menu's loading: door shown closed, its music set while covered, then opened.
        AudioClip menuMusic = new AudioClip();
        loader.PrepareOpenDoor();
        loader.SetMusicClip(menuMusic);
        // While the door is shown closed, setting the clip doesn't start it.
        Assert.False(music.isPlaying);
        bool opened = false;
        loader.OpenDoor(() => opened = true);
        // Music starts as soon as OpenDoor is called, before its callback reports the door open.
        Assert.True(music.isPlaying);
        Assert.Same(menuMusic, music.clip);
        StepUntil(() => opened);
        Assert.False(loader.doorAnimator.gameObject.activeSelf);

        // Fade: covered at once, faded out over the fade time; uncovered, music plays at once.
        AudioClip otherMusic = new AudioClip();
        loader.PrepareFadeIn();
        // PrepareFadeIn covers at once with an alpha of 1.
        Assert.Equal(1f, loader.fadeImage.color.a);
        bool faded = false;
        loader.FadeIn(() => faded = true);
        StepFrames(3);
        // The range leaves out both ends, so an instant fade or a fade that never starts fails
        // after three frames.
        Assert.InRange(loader.fadeImage.color.a, 0.01f, 0.99f);
        StepUntil(() => faded);
        Assert.False(loader.fadeImage.gameObject.activeSelf);
        // With no cover showing, the new clip takes over at once.
        loader.SetMusicClip(otherMusic);
        Assert.Same(otherMusic, music.clip);
    }
}
