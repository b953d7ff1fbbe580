/*
 * Drives the app through an AppScene with typed commands such as "tap Start", "wait 1" or "drag 40
 * 0", and checks the screen text each command returns, the console log and the saved preferences.
 * SceneTest sends console output into Log before it builds the scene, so anything the scripts
 * print, even at startup, can be asserted on later. Each JobTests fact walks one user-facing job
 * from launch to its result. The tests share process-wide state (the console writer, PlayerPrefs,
 * Prefrences, the store client), so parallel runs are turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ArBookApp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start's scene and typed commands, with what the scripts log.
public abstract class SceneTest
{
    /// <summary>
    /// One writer per test: xUnit builds a new class instance for each test, so every test starts
    /// with an empty log.
    /// </summary>
    protected readonly StringWriter Log = new StringWriter();

    protected AppScene Launch(string remote = null, params string[] commands)
    {
        // Has to come before the scene is built so startup output is captured; Console.SetOut
        // replaces the writer for the whole process.
        Console.SetOut(Log);
        var scene = new AppScene(remote);
        Run(scene, commands);
        return scene;
    }

    /// <summary>
    /// Returns only the screen from the last command, and null when no command is given.
    /// </summary>
    protected static string Run(AppScene scene, params string[] commands)
    {
        string screen = null;
        foreach (var command in commands)
            screen = scene.Do(command);
        return screen;
    }

    /// <summary>
    /// Unity reports Euler angles in 0 to 360, so tests that expect a turn past zero wrap their
    /// expected value with % 360.
    /// </summary>
    protected static float ParentTurn(AppScene scene) => scene.App._BookManager._ModelParent.rotation.eulerAngles.y;
}

// One short test for each job the app does.
public class JobTests : SceneTest
{
    [Fact]
    public void LaunchShowsTheMainMenuAloneWithTheCameraOffAndBillingConnected()
    {
        // A bare launch runs no commands, so this is the state straight after the scene is built:
        // the store client connected and an interstitial handler already set.
        var scene = Launch();
        Assert.StartsWith("[MainMenu] Start\ncamera background off\n", scene.Screen());
        Assert.True(UM_InAppPurchaseManager.Client.IsConnected);
        Assert.NotNull(UM_AdManager.OnInterstitialLoaded);
    }

    [Fact]
    public void StartShowsTheBookListOverTheBackCameraFeed()
    {
        var screen = Launch().Do("tap Start");
        Assert.StartsWith("[BookList]", screen);
        Assert.Contains("camera background on, aspect 1.78, rotation 270", screen);
    }

    [Fact]
    public void AnOwnedBookOpensWithItsObjectsPictureFirstModelAndClip()
    {
        // Book 6 is the only book owned from the start, so it opens without the purchase pop-up;
        // "show" lets the open finish before the screen is read.
        var scene = Launch(null, "tap Start", "tap Book6");
        var screen = scene.Do("show");
        Assert.StartsWith("[InBook] Object1(ElephantPicture) Object2(LionPicture) Object3(PeacockPicture) | picture ElephantPicture |", screen);
        Assert.Contains("model Elephant(Clone) position (0, -0.5, 2) rotation (0, 30, 0) scale (0.8, 0.8, 0.8)", screen);
        Assert.Contains("clip none; banner shown", screen);
        Assert.True(scene.InBook._HindiTog.isOn && scene.InBook._EnglishTog.interactable);
        // The narration starts after a second of waiting, in Hindi, the default language.
        Assert.Contains("clip ElephantHindi", scene.Do("wait 1"));
        // The parent turns slowly at 24 degrees a second, apart from the model's own 30 degree
        // starting rotation.
        Assert.Equal(24, ParentTurn(scene), 2);
        // Going back and opening the same book again has to work a second time.
        Run(scene, "key escape", "tap Book6");
        Assert.StartsWith("[InBook]", scene.Do("show"));
    }

    [Fact]
    public void ABookNotOwnedOffersThePopUpAndTheStore()
    {
        var scene = Launch(null, "tap Start", "tap Book3");
        Assert.Contains("PopUP", scene.Screen());
        Assert.DoesNotContain("PopUP", scene.Do("tap PopUPClose"));
        scene.Do("tap Book3");
        Assert.StartsWith("[BookStore]", scene.Do("tap PopUPBuy"));
        Assert.StartsWith("[BookList]", scene.Do("key escape"));
        Assert.StartsWith("[BookStore]", scene.Do("tap Store"));
    }

    [Fact]
    public void BuyingUnlocksOnlyWhatTheStoreAnswersPaidAndRestoreBringsItBack()
    {
        // The store client answers "not paid" by default, so this first tap must leave book 3
        // locked.
        var scene = Launch(null, "tap Start", "tap Store", "tap book3");
        Assert.Equal(0, Prefrences.GetBookStatus(3));
        UM_InAppPurchaseManager.Client.AnswersPaid = true;
        scene.Do("tap book3");
        Assert.Equal(1, Prefrences.GetBookStatus(3));
        // With every preference wiped, only the store client's answer can bring book 3 back on
        // Restore.
        PlayerPrefs.DeleteAll();
        scene.Do("tap Restore");
        Assert.Equal(1, Prefrences.GetBookStatus(3));
    }

    [Fact]
    public void AnObjectButtonSwapsTheModelButNotForTheObjectShown()
    {
        var scene = Launch(null, "tap Start", "tap Book6", "show", "tap Object2");
        var screen = scene.Do("wait 1");
        Assert.Contains("picture LionPicture", screen);
        Assert.Contains("model Lion(Clone)", screen);
        Assert.Contains("clip LionHindi", screen);
        // Kept so the next tap can be checked against it: tapping the object already shown replays
        // its clip but keeps the same model instance.
        var shown = scene.App._BookManager._ModelParent.GetChild(0);
        Assert.Contains("clip LionHindi", scene.Do("tap Object2"));
        Assert.Same(shown, scene.App._BookManager._ModelParent.GetChild(0));
    }

    [Fact]
    public void ADragTurnsTheModelAndAPinchZoomsIt()
    {
        var scene = Launch(null, "tap Start", "tap Book6", "show");
        float before = ParentTurn(scene);
        // Dragging 40 to the right turns the parent by -40.
        scene.Do("drag 40 0");
        // -40 from the drag; the slow turn stopped for it and went on for one frame after.
        Assert.Equal((before - 40 + 2.4f + 360) % 360, ParentTurn(scene), 2);
        // An inward pinch shrinks the parent below 1 on all three axes.
        Assert.Contains("scale (0.97, 0.97, 0.97)\nclip", scene.Do("pinch -60"));
        // After the pinch, one slow turn: 24 degrees a second.
        float turned = ParentTurn(scene);
        scene.Do("wait 1");
        Assert.Equal((turned + 24) % 360, ParentTurn(scene), 2);
    }

    [Fact]
    public void TheSideMenuSlidesAndTheSettingsMenuToggles()
    {
        var scene = Launch(null, "tap Start", "tap Book6", "show", "tap SideMenu");
        // Half a second of sliding puts the panel fully open: 850 is 1080 less the panel's 230,
        // and 115 is half of 230.
        Assert.Contains("SidePanel x 0, list x 115 width 850", scene.Do("wait 0.5"));
        scene.Do("tap SideMenu");
        Assert.Contains("SidePanel x -230, list x 0 width 1080", scene.Do("wait 0.5"));
        Assert.Contains("SettingsMenu", scene.Do("tap Settings"));
        Assert.DoesNotContain("SettingsMenu", scene.Do("tap Settings"));
    }

    [Fact]
    public void TheChosenLanguagePlaysNextAndSetsTheTogglesOfTheNextBook()
    {
        // Tapping English before picking the object makes the next clip play in English.
        var scene = Launch(null, "tap Start", "tap Book6", "show", "tap Settings", "tap English", "tap Object2");
        Assert.Contains("clip LionEnglish; banner shown; language English", scene.Do("wait 1"));
        scene.Do("key escape");
        scene.Do("tap Book6");
        // The language is kept across books, so reopening book 6 sets its toggles from it.
        Assert.True(scene.InBook._EnglishTog.isOn);
        Assert.False(scene.InBook._HindiTog.isOn);
    }

    [Fact]
    public void AnotherBookOpensInPlaceOrGoesToThePurchase()
    {
        var scene = Launch();
        // Owning book 3 is set straight in the preferences, without going through the store.
        Prefrences.SetBookStatus(3);
        var screen = Run(scene, "tap Start", "tap Book6", "show", "tap Book3", "show");
        Assert.StartsWith("[InBook] Object1(MangoPicture) Object2(BananaPicture) | picture none |", screen);
        Assert.Contains("model Mango(Clone)", screen);
        // Book 2 is not owned, and from inside a book the tap goes straight to the store, which
        // logs that it is not paid.
        scene.Do("tap Book2");
        Assert.Contains("Store: book2 not paid", Log.ToString());
    }

    [Fact]
    public void ScreenshotAndShare()
    {
        Launch(null, "tap Start", "tap Book6", "show", "tap Screenshot", "tap Share");
        Assert.Contains("Screenshot saved to the gallery", Log.ToString());
        Assert.Contains("Share: Bal Jagat / Check This Out", Log.ToString());
    }

    [Fact]
    public void TheBackKeyStepsBackFromEachViewAndQuitsFromTheMainMenu()
    {
        // Waiting a second lets the book open with a model and clip, so the back key has something
        // to clear.
        var scene = Launch(null, "tap Start", "tap Book6", "wait 1");
        var screen = scene.Do("key escape");
        Assert.StartsWith("[BookList] Book1..Book14 Store\n", screen);
        Assert.Contains("model none\nclip none", screen);
        // Leaving the book also empties the scrolled list of object buttons.
        Assert.Equal(0, scene.InBook._ObjectsDisplayScroll.content.childCount);
        scene.Do("tap Store");
        Assert.StartsWith("[BookList]", scene.Do("key escape"));
        Assert.StartsWith("[MainMenu] Start\ncamera background off", scene.Do("key escape"));
        bool quit = false;
        // Subscribed only now, so only the last back key, from the main menu, can set it.
        Application.quitting += () => quit = true;
        scene.Do("key escape");
        Assert.True(quit);
    }

    [Fact]
    public void AsdaClearsTheSavedPreferences()
    {
        // English is chosen first so the reset back to Hindi can be seen.
        var scene = Launch(null, "tap Start", "tap Book6", "show", "tap Settings", "tap English");
        Prefrences.SetBookStatus(3);
        scene.Do("menu Asda");
        Assert.Equal(0, Prefrences.GetBookStatus(3));
        Assert.Equal(LangType.Hindi, Prefrences._LanguagePref);
    }

    [Fact]
    public void TEstCopiesThePlacedTransformsIntoTheBook()
    {
        var scene = Launch();
        // Created after the launch so the tool is part of the running scene when the menu item
        // runs.
        var tool = new GameObject("Taast").AddComponent<Taast>();
        tool._book = new Book { ObjectsPerBook = new List<BookObject> { new BookObject(), new BookObject() } };
        tool._ModelProp = new List<Transform> { new GameObject("A").transform, new GameObject("B").transform };
        tool._ModelProp[1].localPosition = new Vector3(1, 2, 3);
        tool._ModelProp[1].localRotation = Quaternion.Euler(10, 20, 30);
        tool._ModelProp[1].localScale = new Vector3(2, 2, 2);
        scene.Do("menu TEst");
        var second = tool._book.ObjectsPerBook[1];
        Assert.Equal("(1, 2, 3) (10, 20, 30) (2, 2, 2)", $"{second.ModelPosition} {second.InitialModelRotation} {second.ModelScale}");
        // Object ids are renumbered from 1 in list order.
        Assert.Equal(new[] { 1, 2 }, tool._book.ObjectsPerBook.ConvertAll(o => o.ObjectId));
    }

    [Fact]
    public void TheTweenSamplesMoveTheirTargets()
    {
        // Built directly, not through Launch, so console output is not captured here.
        var scene = new AppScene(tweens: true);
        Assert.StartsWith("CubeA: position (-2, 2, 0)", scene.Do("wait 1"));
        var screen = scene.Do("wait 1");
        Assert.StartsWith("CubeA: position (0, 0, 0)", screen);
        Assert.Contains("Target: position (4, 2, 0) rotation (0, 135, 0) scale (1, 0.2, 1)", screen);
        // After nine seconds in all, the target is back at rest.
        Assert.Contains("Target: position (0, 0, 0) rotation (0, 0, 0) scale (1, 1, 1)", scene.Do("wait 7"));
    }
}
