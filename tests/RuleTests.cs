using System;
using System.IO;
using System.Linq;
using ArBookApp;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : SceneTest
{
    // A new folder holding copies of these book files, to download them through file://.
    static string BookFolder(params string[] books)
    {
        // Each call gets a new, unique folder, so a file deleted in one test never affects
        // another.
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var book in books)
            File.Copy(Path.Combine(Application.streamingAssetsPath, book), Path.Combine(folder, book));
        return folder;
    }

    [Fact]
    public void OnlyBookSixIsFreeAndTheLanguageDefaultsToHindi()
    {
        Launch();
        // Of books 1 to 14 only book 6 starts owned; every other id reads 0.
        Assert.Equal(1, Prefrences.GetBookStatus(6));
        Assert.All(Enumerable.Range(1, 14).Where(id => id != 6), id => Assert.Equal(0, Prefrences.GetBookStatus(id)));
        Assert.Equal(LangType.Hindi, Prefrences._LanguagePref);
        // Checks that the language setter round-trips.
        Prefrences._LanguagePref = LangType.English;
        Assert.Equal(LangType.English, Prefrences._LanguagePref);
    }

    [Theory]
    [InlineData("book12", true, new[] { 6, 12 })]
    [InlineData("pack1", true, new[] { 3, 4, 5, 6, 10 })]
    [InlineData("pack2", true, new[] { 1, 3, 4, 5, 6, 9, 10, 11 })]
    [InlineData("pack3", true, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 })]
    [InlineData("pack3", false, new[] { 6 })]
    public void APaidAnswerUnlocksTheBookOrThePacksBooks(string product, bool paid, int[] owned)
    {
        var scene = Launch(null, "tap Start", "tap Store");
        UM_InAppPurchaseManager.Client.AnswersPaid = paid;
        scene.Do("tap " + product);
        // The owned ids are compared in ascending order; a "not paid" answer for pack3 leaves only
        // the free book 6.
        Assert.Equal(owned, Enumerable.Range(1, 14).Where(id => Prefrences.GetBookStatus(id) == 1));
    }

    [Theory]
    [InlineData(true, true, LangType.English, LangType.English)]
    [InlineData(false, true, LangType.English, LangType.Hindi)]
    [InlineData(true, false, LangType.Hindi, LangType.English)]
    public void TheLanguageTogglesFollowTheBooksAudio(bool english, bool hindi, LangType stored, LangType chosen)
    {
        var scene = Launch(null, "tap Start", "tap Book6", "show");
        scene.App._BookManager._currentBook.EngAudio = english;
        scene.App._BookManager._currentBook.HindiAudio = hindi;
        Prefrences._LanguagePref = stored;
        scene.InBook.OnBookLoadedSetToggleStatus();
        // When the stored language has no audio, the other one is chosen; e.g. row two (no
        // English, Hindi, stored English) turns Hindi on and English off.
        Assert.Equal((chosen == LangType.English, chosen == LangType.Hindi), (scene.InBook._EnglishTog.isOn, scene.InBook._HindiTog.isOn));
        // Each toggle is usable only when the book has that audio.
        Assert.Equal((english, hindi), (scene.InBook._EnglishTog.interactable, scene.InBook._HindiTog.interactable));
        // The chosen language is written back, so a fallback replaces the stored preference.
        Assert.Equal(chosen, Prefrences._LanguagePref);
    }

    [Fact]
    public void AModelOnlyBookShowsNoPicture()
    {
        var scene = Launch();
        Prefrences.SetBookStatus(3);
        var screen = Run(scene, "tap Start", "tap Book3", "show");
        Assert.StartsWith("[InBook] Object1(MangoPicture) Object2(BananaPicture) | picture none |", screen);
    }

    [Fact]
    public void ADownloadFillsTheProgressAndIsCachedUntilAsda()
    {
        var folder = BookFolder("book6");
        // The trailing slash lets a book name be appended to the folder URI.
        var scene = Launch(new Uri(folder + "/").AbsoluteUri);
        // The list's own loading panel shows partial progress right after the tap.
        Assert.Contains("LoadingPanel 0.46", Run(scene, "tap Start", "tap Book6"));
        Assert.StartsWith("[InBook] Object1(ElephantPicture)", scene.Do("wait 1"));
        scene.Do("key escape");
        // With the source file gone, opening again can only come from the cache.
        File.Delete(Path.Combine(folder, "book6"));
        scene.Do("tap Book6");
        Assert.StartsWith("[InBook]", scene.Do("show"));
        scene.Do("key escape");
        // Asda also clears the cache, so this download fails and the app stays on the book list.
        scene.Do("menu Asda");
        scene.Do("tap Book6");
        Assert.StartsWith("[BookList] Book1..Book14 Store\n", scene.Do("wait 1"));
    }

    [Fact]
    public void ADownloadInTheBookFillsItsOwnProgressAndReplacesTheBook()
    {
        var scene = Launch(new Uri(BookFolder("book3", "book6") + "/").AbsoluteUri);
        Prefrences.SetBookStatus(3);
        // Opening another book from inside a book shows progress in the in-book loading bar
        // instead of the list's panel.
        Assert.Contains("| Loading 0.77", Run(scene, "tap Start", "tap Book6", "wait 1", "tap Book3"));
        Assert.StartsWith("[InBook] Object1(MangoPicture) Object2(BananaPicture) | picture none |", scene.Do("wait 1"));
    }

    [Fact]
    public void TheBackKeyStopsADownloadOnTheList()
    {
        // Back is pressed while book 6 is still downloading.
        var scene = Launch(new Uri(BookFolder("book6") + "/").AbsoluteUri, "tap Start", "tap Book6", "key escape");
        // A second later nothing has loaded: the download was stopped, not merely hidden.
        Assert.StartsWith("[MainMenu] Start\ncamera background off\nmodel none", scene.Do("wait 1"));
    }

    [Fact]
    public void APinchIsKeptBetweenHalfAndOneAndAHalf()
    {
        // Far larger pinches than needed push the scale past both ends, to show each end is
        // clamped.
        var scene = Launch(null, "tap Start", "tap Book6", "show", "pinch -1080");
        Assert.Equal(0.5f, scene.App._BookManager._ModelParent.localScale.x);
        scene.Do("pinch 3000");
        Assert.Equal(1.5f, scene.App._BookManager._ModelParent.localScale.z);
    }

    [Fact]
    public void WithNoCameraTheBackgroundLogsNoCamera()
    {
        var scene = Launch();
        // The device list is emptied after launch but before Start, because the camera background
        // is set up on the tap.
        WebCamTexture.devices = new WebCamDevice[0];
        Assert.Contains("camera background on, aspect 1, rotation 0", scene.Do("tap Start"));
        Assert.Contains("No Camera", Log.ToString());
    }
}
