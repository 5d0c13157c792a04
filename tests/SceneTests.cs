/*
 * Drives the scene manager through the test host by building levels, sending button clicks and
 * stepping frames, then checks the current scene, the private scene history and which scenes still
 * exist. StartTitle starts from the stage file, and StartGame builds on it with a start click and
 * enough frames for both fades. History reads the private sceneHistory list by reflection and
 * joins it with spaces, so an empty history reads as an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cross.Android.Analytics;
using UnityEngine;
using Xunit;

public class SceneTests {
    /// <summary>
    /// Minimal scene reporting Scene.Select, used as a third destination and as a first scene with
    /// no history.
    /// </summary>
    private class SelectScene : SceneBase {
        public override Scene Scene {
            get { return Scene.Select; }
        }
    }

    /// SceneManager and the Title level as the first scene, started.
    private static void StartTitle() {
        Host.Reset();
        Levels.Start(Levels.LoadStage(Path.Combine(AppContext.BaseDirectory, "Stage.txt")));
        Engine.RegisterLevel(Scene.Select.ToString(), () => new GameObject("Select").AddComponent<SelectScene>());
        Host.Frames(2);
    }

    private static void StartGame() {
        StartTitle();
        Engine.Send(GameObject.Find("StartButton"), "OnClick");
        // Forty frames cover the fade out and the fade in, each needing ten frames at the 0.1 per
        // frame step the fade tests show.
        Host.Frames(40);
    }

    private static string History() {
        return string.Join(" ", Host.Field<List<Scene>>(SceneManager.Instance, "sceneHistory"));
    }

    [Fact]
    public void ButtonChangesToTheGameLevelThroughTheFades() {
        StartTitle();
        GameObject button = GameObject.Find("StartButton");
        Engine.Send(button, "OnClick");
        UISprite fade = GameObject.Find("SceneEffectFadeOut").GetComponent<UISprite>();
        // The fade only moves on the next frame, from 0 right after the click to 0.1 after one
        // frame.
        Assert.Equal(0f, fade.alpha);
        Host.Frames(1);
        Host.AssertNear(0.1f, fade.alpha);
        // A second click, or another change, while this one runs is ignored.
        Engine.Send(button, "OnClick");
        SceneManager.ChangeScene(Scene.Select);
        Host.Frames(40);
        Assert.Equal(Scene.Game, SceneManager.CurrentScene);
        Assert.Equal("Title Game", History());
        Assert.Null(GameObject.Find("Title"));
        // Title can no longer be found, yet ExistScene still reports it, so it was kept cached
        // rather than destroyed.
        Assert.True(SceneManager.ExistScene(Scene.Title));
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Null(GameObject.Find("SceneEffectFadeOut"));
        Assert.Null(GameObject.Find("SceneEffectInitIn"));
    }

    [Fact]
    public void BackButtonBringsTheCachedTitleBack() {
        StartGame();
        Engine.Send(GameObject.Find("BackButton"), "OnClick");
        // The click is logged to analytics at once, before any frame runs.
        Assert.Equal("Game,Click,Game_Back,1", AnalyticsManager.Events.Last());
        Host.Frames(40);
        Assert.Equal(Scene.Title, SceneManager.CurrentScene);
        // Going back removes Game from the history instead of appending Title.
        Assert.Equal("Title", History());
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Null(GameObject.Find("GameManager"));
    }

    [Fact]
    public void TitleDestroysTheOtherCachedScenesAndResetsTheHistory() {
        StartGame();
        SceneManager.ChangeScene(Scene.Title, SceneEffect.None, SceneEffect.None);
        // Without effects the change completes within three frames.
        Host.Frames(3);
        Assert.Equal("Title", History());
        Assert.False(SceneManager.ExistScene(Scene.Game));
        Assert.Null(GameObject.Find("GameManager"));
    }

    [Fact]
    public void EffectsFadeBySpeedPerFrameAndFinishOnce() {
        Host.Reset();
        SceneManager manager = null;
        Engine.Build(() => manager = Levels.Manager());
        List<SceneEffectBase> effects = Host.Field<List<SceneEffectBase>>(manager, "sceneEffect");
        effects.ForEach(e => e.gameObject.SetActive(true));
        int finished = 0;
        UISprite outSprite = effects[0].GetComponent<UISprite>();
        effects[0].Play(() => finished++);
        // Fade out rises 0.1 per frame, so five frames give 0.5, and after seventeen it ends
        // exactly at 1 with the callback run once.
        Host.Frames(5);
        Host.AssertNear(0.5f, outSprite.alpha);
        Assert.Equal(0, finished);
        Host.Frames(12);
        Assert.Equal(1f, outSprite.alpha);
        Assert.Equal(1, finished);

        UISprite inSprite = effects[1].GetComponent<UISprite>();
        effects[1].Play(() => finished++);
        // Fade in sets alpha to 1 as soon as Play is called and falls to 0.
        Assert.Equal(1f, inSprite.alpha);
        Host.Frames(12);
        Assert.Equal(0f, inSprite.alpha);
        Assert.Equal(2, finished);

        // This third effect completes inside Play itself, with no frame run.
        effects[2].Play(() => finished++);
        Assert.Equal(3, finished);
        // With a zero speed the fade still finishes within two frames.
        Engine.Set(effects[0], "speedPerFrame", 0f);
        effects[0].Play(() => finished++);
        Host.Frames(2);
        Assert.Equal(4, finished);
    }

    /// <summary>
    /// Each rule is applied while leaving Game, with history Title Game, for Select. Current rules
    /// act on the scene being left and All rules on every cached scene. A History suffix only trims
    /// the history, a GameObject suffix only destroys scenes, and plain Delete does both.
    /// </summary>
    [Theory]
    [InlineData(SceneCache.None, "Title Game Select", true, true)]
    [InlineData(SceneCache.CurrentDelete, "Title Select", true, false)]
    [InlineData(SceneCache.CurrentHistoryDelete, "Title Select", true, true)]
    [InlineData(SceneCache.CurrentGameObjectDelete, "Title Game Select", true, false)]
    [InlineData(SceneCache.AllDelete, "Select", false, false)]
    [InlineData(SceneCache.AllHistoryDelete, "Select", true, true)]
    [InlineData(SceneCache.AllGameObjectDelete, "Title Game Select", false, false)]
    public void CacheRuleShapesTheHistoryAndTheCachedScenes(SceneCache cache, string history, bool title, bool game) {
        StartGame();
        SceneManager.ChangeScene(cache, null, null, SceneEffect.None, SceneEffect.None, Scene.Select);
        Host.Frames(3);
        Assert.Equal(Scene.Select, SceneManager.CurrentScene);
        Assert.Equal(history, History());
        Assert.Equal(title, SceneManager.ExistScene(Scene.Title));
        Assert.Equal(game, SceneManager.ExistScene(Scene.Game));
    }

    [Theory]
    [InlineData(SceneCache.CurrentDelete)]
    [InlineData(SceneCache.CurrentHistoryDelete)]
    public void CurrentRulesChangeFromAFirstSceneWithNoHistory(SceneCache cache) {
        Host.Reset();
        Engine.RegisterLevel(Scene.Title.ToString(), () => Levels.Title());
        Engine.Build(() => {
            Levels.Manager();
            new GameObject("Select").AddComponent<SelectScene>();
        });
        Host.Frames(1);
        // A scene built directly with the manager starts with no history, so the Current rules
        // have nothing to remove.
        Assert.Equal("", History());
        SceneManager.ChangeScene(cache, null, null, SceneEffect.None, SceneEffect.None, Scene.Title);
        Host.Frames(3);
        Assert.Equal(Scene.Title, SceneManager.CurrentScene);
        Assert.Equal("Title", History());
    }

    [Fact]
    public void SameSceneIsNotAddedTwiceAndBackNeedsTwoEntries() {
        StartTitle();
        // Back with a single entry has nowhere to go and leaves the history unchanged.
        SceneManager.BackScene(SceneEffect.None, SceneEffect.None);
        Host.Frames(3);
        Assert.Equal("Title", History());
        Engine.Send(GameObject.Find("StartButton"), "OnClick");
        Host.Frames(40);
        // Changing to the scene already shown does not append it again, and Game stays alive.
        SceneManager.ChangeScene(Scene.Game, SceneEffect.None, SceneEffect.None);
        Host.Frames(3);
        Assert.Equal("Title Game", History());
        Assert.NotNull(GameObject.Find("GameManager"));
    }
}
