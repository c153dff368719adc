/*
 * xUnit tests that build the scene with Scene.Build and step the stub engine's frames. They feed
 * the mouse through Input, then check transforms, UI components, Global fields and console output.
 * Global, Input, the engine's object lists and Console are all static, which is why the assembly
 * disables parallel test runs. Begin resets the shared Global fields and runs one frame so that
 * every behaviour's Awake and Start have run before a test acts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Game is set by Begin, or directly by a test, and the Camera, Ball and Panel properties are
    /// read through it.
    /// </summary>
    Game Game;
    Transform Camera { get { return Game.transform; } }
    Transform Ball { get { return Game.GameObjectBall.transform; } }
    GameObject Panel { get { return Scene.Panel(Game); } }

    /// <summary>
    /// Global keeps its values from earlier tests, so score, game-over and reset flags are cleared
    /// here. Global.Level is not reset, so tests that depend on it set it themselves.
    /// </summary>
    void Begin()
    {
        Game = Scene.Build();
        Input.ButtonHeld = false;
        Global.Score = 0;
        Global.GameOver = false;
        Global.MustResetLevel = false;
        Engine.Frame();
    }
    static void Frames(int Count)
    {
        for (int i = 0; i < Count; i++)
        {
            Engine.Frame();
        }
    }
    /// <summary>
    /// The button stays held after this returns, until a test clears Input.ButtonHeld.
    /// </summary>
    static void Hold(float X, int Count)
    {
        Input.ButtonHeld = true;
        Input.mousePosition = new Vector3(X, 0, 0);
        Frames(Count);
    }
    static List<Transform> Traps()
    {
        return Resources.FindObjectsOfTypeAll<GameObject>().Where(o => o.name == "Trap(Clone)").Select(o => o.transform).ToList();
    }
    /// <summary>
    /// The first spawned trap is moved onto the ball, so the next frame's collision pass sees a
    /// newly begun overlap and sends OnCollisionEnter. This needs at least one trap to exist.
    /// </summary>
    void HitTrap()
    {
        Traps()[0].position = Ball.position;
        Engine.Frame();
    }
    /// <summary>
    /// A frame follows the click so that work the listener leaves to Update has happened before the
    /// asserts.
    /// </summary>
    void Click()
    {
        Panel.GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
    }
    /// <summary>
    /// The console stays redirected after the test. Output from the ads stub and Debug lands in the
    /// returned writer.
    /// </summary>
    static StringWriter Capture()
    {
        StringWriter Output = new StringWriter();
        Console.SetOut(Output);
        return Output;
    }

    [Fact]
    public void SteeringFollowsTheDragWithinTheRoadAndTheBallRollsForward()
    {
        Begin();
        Hold(100, 1);
        Hold(150, 1);
        // The expected 0.05 equals the 50-pixel drag from 100 to 150 times the Speed of 0.001 that
        // Scene.Build sets.
        Assert.Equal(0.05, Ball.position.x, 4);
        Hold(150, 20);
        // Holding still at one x for 20 frames settles at ±0.68, inside the road's half width of
        // 0.75.
        Assert.Equal(0.68, Ball.position.x, 4);
        Hold(0, 20);
        Assert.Equal(-0.68, Ball.position.x, 4);
        Input.ButtonHeld = false;
        float Z = Camera.localPosition.z;
        Frames(1);
        Assert.Equal(-0.68, Ball.position.x, 4);
        // With the button released, steering stops and the camera advances 0.052 in one frame. At
        // level 30, the next check expects 0.1 per frame.
        Assert.Equal(Z + 0.052, Camera.localPosition.z, 4);
        Global.Level = 30;
        Z = Camera.localPosition.z;
        Frames(1);
        Assert.Equal(Z + 0.1, Camera.localPosition.z, 4);
        Global.GameOver = true;
        Z = Camera.localPosition.z;
        Hold(500, 1);
        Hold(600, 5);
        // Once the game is over, neither forward movement nor a drag from 500 to 600 changes
        // anything.
        Assert.Equal(Z, Camera.localPosition.z);
        Assert.Equal(-0.68, Ball.position.x, 4);
    }

    [Fact]
    public void ALevelHasOneStepMoreThanItsNumberOfFiveWithTrapsOnTheRoadAndANewTheme()
    {
        Begin();
        List<Transform> Old = Traps();
        float[] Steps = Old.Select(t => t.position.z).Distinct().OrderBy(z => z).ToArray();
        // Level 1 has six steps at z 2 + 6i, that is 2, 8, 14, 20, 26 and 32. The finish sits one
        // spacing past the last step, at 38.
        Assert.Equal(Enumerable.Range(0, 6).Select(i => 2F + 6 * i), Steps);
        // Each trap's outer edge stays within the road's half width of 0.75, with 0.0001 of
        // tolerance.
        Assert.All(Old, t => Assert.True(Math.Abs(t.position.x) + t.localScale.x / 2 <= 0.7501));
        Assert.Equal(38, Game.GameObjectFinish.transform.position.z);
        // A layout is which sides of the road hold a block: right, left, both, or the centre.
        string[] Layouts = Steps.Select(z => string.Join(",", Old.Where(t => t.position.z == z).Select(t => Math.Sign(Math.Round(t.position.x, 3))).OrderBy(s => s))).ToArray();
        // Two neighbouring steps never repeat the same layout.
        for (int i = 1; i < Layouts.Length; i++)
        {
            Assert.NotEqual(Layouts[i - 1], Layouts[i]);
        }
        Color Theme = Old[0].GetComponent<Renderer>().material.GetColor("_Color");
        // Raising MustGenerateNewLevel rebuilds the level on the next frame. Level 2 expects seven
        // steps, all of them new objects, in a new colour.
        Global.Level = 2;
        Global.MustGenerateNewLevel = true;
        Frames(1);
        Assert.Equal(7, Traps().Select(t => t.position.z).Distinct().Count());
        Assert.Empty(Traps().Intersect(Old));
        Color NewTheme = Traps()[0].GetComponent<Renderer>().material.GetColor("_Color");
        Assert.NotEqual(Theme, NewTheme);
        Color Background = Game.GetComponent<Camera>().backgroundColor;
        // A level reset keeps the current theme colour and camera background rather than choosing
        // new ones.
        Global.MustResetLevel = true;
        Frames(1);
        Assert.Equal(NewTheme, Traps()[0].GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Equal(Background, Game.GetComponent<Camera>().backgroundColor);
    }

    [Fact]
    public void EachStepPassedScoresTheLevelAndTheScreenShowsProgress()
    {
        Begin();
        Slider Slider = Game.GameObjectSlider.GetComponent<Slider>();
        Assert.Equal(0, Slider.value);
        foreach (Transform Trap in Traps())
        {
            // With every trap removed, the ball can run for as long as the test needs without a
            // game over.
            UnityEngine.Object.DestroyImmediate(Trap.gameObject, true);
        }
        Global.Level = 3;
        Frames(200);
        Assert.Equal(3, Global.Score);
        // The slider is expected to track camera z divided by 48 at level 3.
        Assert.Equal(Camera.localPosition.z / 48, Slider.value, 4);
        Frames(120);
        Assert.Equal(6, Global.Score);
        // The texts show the current level, the next level and the score.
        Assert.Equal(new[] { "3", "4", "6" }, new[] { Game.GameObjectLevel, Game.GameObjectLevelNext, Game.GameObjectScore }.Select(o => o.GetComponent<Text>().text));
    }

    [Fact]
    public void TheFinishLevelsUpAndSavesOnlyTheNewLevel()
    {
        Begin();
        // The save is seeded with a higher level to show that finishing writes the new level
        // instead of keeping the larger one. In the stub the file is in the working directory.
        File.WriteAllText(Application.persistentDataPath + "/save.txt", "level:1000000\n");
        // The camera is placed just short of the finish at z 38, so one frame reaches it.
        Camera.localPosition = new Vector3(0, 1, 35.8F);
        Frames(1);
        Assert.Equal(2, Global.Level);
        Assert.Equal(7, Traps().Select(t => t.position.z).Distinct().Count());
        Assert.Equal(-10, Camera.localPosition.z);
        Assert.Equal("level:2" + Environment.NewLine, File.ReadAllText(Application.persistentDataPath + "/save.txt"));
    }

    [Fact]
    public void ATrapEndsTheGameAndTheBarDrainsButTheTemplateAndRoadDoNot()
    {
        Begin();
        // The template trap and a road made 1 high both overlap the ball, yet two frames pass
        // without a game over.
        Game.GameObjectTrap.transform.position = Ball.position;
        Game.GameObjectRoad.transform.localScale = new Vector3(1.5F, 1, 250);
        Frames(2);
        Assert.False(Global.GameOver);
        Assert.Equal(1000, Panel.transform.localPosition.x);
        HitTrap();
        Assert.True(Global.GameOver);
        Assert.Equal(0, Panel.transform.localPosition.x);
        Image Bar = Game.GameObjectLoadingBar.GetComponent<Image>();
        // The bar drains by 0.004 per frame: 0.996 after the hit's frame, 0.5 after 125 frames (1
        // − 125 × 0.004) and empty by 255.
        Assert.Equal(0.996, Bar.fillAmount, 4);
        Frames(124);
        Assert.Equal(0.5, Bar.fillAmount, 3);
        Frames(130);
        Assert.Equal(0, Bar.fillAmount);
    }

    [Fact]
    public void ThePanelButtonContinuesAfterAVideoWhileTheBarHasTimeElseRestarts()
    {
        Begin();
        StringWriter Output = Capture();
        Global.Score = 7;
        HitTrap();
        // Clicking while the bar still has time plays the rewarded video, keeps the score and
        // restarts from camera z −10.
        Click();
        Assert.Contains("video rewardedVideo", Output.ToString());
        Assert.Equal(7, Global.Score);
        Assert.False(Global.GameOver);
        Assert.Equal(1000, Panel.transform.localPosition.x);
        Assert.Equal(-10, Camera.localPosition.z);
        for (int i = 0; i < 2; i++)
        {
            Global.Score = 7;
            HitTrap();
            // After 260 frames the bar is empty, so the click clears the score instead of
            // continuing. This happens twice.
            Frames(260);
            Click();
            Assert.Equal(0, Global.Score);
            Assert.False(Global.GameOver);
        }
        Global.Score = 7;
        HitTrap();
        Frames(260);
        // The output is cleared so that the Contains check below sees only this click's output.
        Output.GetStringBuilder().Clear();
        Click();
        Assert.Contains("video rewardedVideo", Output.ToString());
        Assert.Equal(7, Global.Score);
    }

    [Fact]
    public void AdsInitialiseShowTheBannerAndAnInterstitialEverySixtySeconds()
    {
        // Only Build runs here, not Begin, so the first frame wakes the AdManager with the test
        // IDs set just below.
        Game = Scene.Build();
        AdManager Manager = Resources.FindObjectsOfTypeAll<GameObject>().Single(o => o.name == "AdManager").GetComponent<AdManager>();
        Manager.BannerId = "banner-test";
        Manager.InterstitialId = "interstitial-test";
        StringWriter Output = Capture();
        Frames(1);
        Assert.Same(Manager, AdManager.Instance);
        Assert.Contains("banner banner-test at BOTTOM_CENTER", Output.ToString());
        // With the stub's 0.02 s frames, 496 frames are 9.92 s with no interstitial, and 506
        // frames show one. 3000 more frames, 60 s, add exactly one more.
        Frames(495);
        Assert.DoesNotContain("interstitial-test", Output.ToString());
        Frames(10);
        Assert.Single(Output.ToString().Split("interstitial interstitial-test").Skip(1));
        Frames(3000);
        Assert.Equal(2, Output.ToString().Split("interstitial interstitial-test").Length - 1);

        Global.GameOver = true;
        Global.MustResetLevel = false;
        // A skipped video changes nothing. A finished one clears game over and asks for a level
        // reset.
        Global.HandleShowResult(ShowResult.Skipped);
        Assert.True(Global.GameOver);
        Assert.False(Global.MustResetLevel);
        Global.HandleShowResult(ShowResult.Finished);
        Assert.False(Global.GameOver);
        Assert.True(Global.MustResetLevel);
    }

    [Fact]
    public void TheCameraKeepsAPortraitAspect()
    {
        Begin();
        // The expected 360/576 is an aspect of 0.625.
        Assert.Equal(360F / 576F, Game.GetComponent<Camera>().aspect);
    }

    [Fact]
    public void GlobalHelpersFormatAndParseWhateverTheCulture()
    {
        // CurrentCulture is process-wide state, so it is restored in finally even when an assert
        // fails.
        CultureInfo Previous = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Below 1000 the number prints as it is. Larger values are shortened with K, M or B
            // and up to three significant digits.
            Assert.Equal("123K", Global.LongToString(123456));
            Assert.Equal("999", Global.LongToString(999));
            Assert.Equal("1.23M", Global.LongToString(1234567));
            Assert.Equal("2.5B", Global.LongToString(2500000000));
            // With a comma as the decimal separator, formatting and parsing still use a dot.
            CultureInfo Comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            Comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = Comma;
            Assert.Equal("1.25", Global.DoubleToString(1.25));
            Assert.Equal(1.5, Global.StringToDouble("1.5"));
            Assert.Equal(1.5F, Global.StringToFloat("1.5"));
            DateTime Moment = new DateTime(2026, 12, 13, 11, 47, 29, 123);
            Assert.Equal(Moment, Global.StringToDateTime(Global.DateTimeToString(Moment)));
            // The arguments are r, g, b and a from 0 to 255, each divided by 255: 51 gives 0.2 and
            // 102 gives 0.4.
            Color Color = Global.Color(255, 0, 51, 102);
            Assert.Equal(new[] { 1F, 0F, 0.2F, 0.4F }, new[] { Color.r, Color.g, Color.b, Color.a });
        }
        finally
        {
            CultureInfo.CurrentCulture = Previous;
        }
    }
}
