/*
 * Drives the title screen and the screens it opens through scripted taps and waits, then checks
 * what is on screen and what is stored in the JSON data files and in PlayerPrefs. Shown answers
 * with text that the assertions match for position and alpha, or null for an absent object, and
 * Type returns the printed log that the tests search. Several tests write to the data files or
 * PlayerPrefs first and then change screens, so the next screen reads the new values when it
 * opens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1 to 7: title, language, scene changes, reset, quit, level picker, options.
/// </summary>
public class TitleTests : GameTest
{
    [Fact]
    public void FirstStartWritesTheDefaultsAndASecondStartKeepsWhatThePlayerSet()
    {
        Launch(false);
        // Just after launch the black image is part-transparent, so the fade-in is still running;
        // half a second later it is gone.
        Assert.Matches(@"alpha 0\.\d+", Shown("BlackImage(Clone)"));
        Type("wait 0.5");
        Assert.Null(Shown("BlackImage(Clone)"));

        // The defaults hold 20 obtain entries with ids "0_0" to "1_9", all unobtained, two
        // uncleared levels and fifteen favourite slots with empty ids.
        var obtain = Data("ObtainData.json")["obtain_data"].AsArray();
        Assert.Equal(20, obtain.Count);
        Assert.Equal("0_0", (string)obtain[0]["id"]);
        Assert.Equal("1_9", (string)obtain[19]["id"]);
        Assert.All(obtain, entry => Assert.False((bool)entry["flg"]));
        var levels = Data("LevelData.json")["level_data"].AsArray();
        Assert.Equal(2, levels.Count);
        Assert.All(levels, level => Assert.False((bool)level["cleared"]));
        var favorites = Data("FavoriteData.json")["favorite_data"].AsArray();
        Assert.Equal(15, favorites.Count);
        Assert.All(favorites, slot => Assert.Equal("", (string)slot["id"]));
        foreach (string key in new[] { "now_album_level", "easy_mode", "first_manual_main", "first_manual_album" })
        {
            Assert.True(PlayerPrefs.HasKey(key));
            Assert.Equal(0, PlayerPrefs.GetInt(key));
        }
        // Sound starts on and the language starts as jp, while the four keys above start at 0.
        Assert.Equal(1, PlayerPrefs.GetInt("sound_on"));
        Assert.Equal("jp", PlayerPrefs.GetString("lang_str"));

        // What the player set, in the files and the settings, survives a restart.
        Type("tap LangHit");
        // Replacing every "flg":false marks each entry obtained, so the restart must keep the file
        // rather than write the defaults again.
        WriteData("ObtainData.json", Data("ObtainData.json").ToJsonString().Replace("\"flg\":false", "\"flg\":true"));
        Launch();
        Assert.Equal("en", PlayerPrefs.GetString("lang_str"));
        Assert.All(Data("ObtainData.json")["obtain_data"].AsArray(), entry => Assert.True((bool)entry["flg"]));
    }

    [Fact]
    public void LangHitSwitchesTheLanguageAndItSurvivesARestart()
    {
        // The tap plays the button sound and turns jp into en, so LangEn appears and LangJp is
        // hidden.
        Assert.Contains("sound: button_down", Type("tap LangHit"));
        var screen = Screen();
        Assert.NotNull(Shown(screen, "LangEn"));
        Assert.Null(Shown(screen, "LangJp"));
        Launch();
        Assert.NotNull(Shown("LangEn"));
        Type("tap LangHit");
        screen = Screen();
        Assert.NotNull(Shown(screen, "LangJp"));
        Assert.Null(Shown(screen, "LangEn"));

        // Any other stored language goes back to jp.
        PlayerPrefs.SetString("lang_str", "fr");
        Type("tap LangHit");
        Assert.Equal("jp", PlayerPrefs.GetString("lang_str"));
    }

    [Fact]
    public void EachTitleButtonFadesToItsSceneAndItsBackButtonReturns()
    {
        // At 0.2 s the fade-out is partway. At 0.4 s the black image sits at the origin with no
        // alpha suffix, and the loading image is up while lv_0 has not appeared yet. lv_0 appears
        // 0.1 s later.
        Type("tap StageButton", "wait 0.2");
        Assert.Matches(@"alpha 0\.\d+", Shown("BlackImage(Clone)"));
        Type("wait 0.2");
        var screen = Screen();
        Assert.Equal("(0, 0)", Shown(screen, "BlackImage(Clone)"));
        Assert.NotNull(Shown(screen, "LoadingImage(Clone)"));
        Assert.Null(Shown(screen, "lv_0"));
        Type("wait 0.1");
        Assert.NotNull(Shown("lv_0"));
        Type("wait 0.5");

        // Visits every screen the title opens in turn: the stage picker (twice), the album with
        // its favourites button, and the options with SoundHit. Each visit ends back on the title.
        Go("CmdBackButton");
        Assert.NotNull(Shown("StageButton"));
        Go("StageButton");
        Go("GotoTitleButton");
        Go("AlbumButton");
        Assert.NotNull(Shown("GotoFavoriteButton"));
        Go("CmdBackButton");
        Go("OptionButton");
        Assert.NotNull(Shown("SoundHit"));
        Go("GotoTitleButton");
        Assert.NotNull(Shown("StageButton"));

        // A flash fade-out, whose steps leap past 1, still ends and loads its scene.
        PrmObject prm_object = Find<PrmObject>("PrmObject");
        prm_object.FadeFlashFlg = true;
        prm_object.RequestLoadScene("StageScene");
        Type("wait 0.5");
        Assert.NotNull(Shown("lv_0"));
        // A fade-out chained to a fade-in of another colour fades in with that colour.
        Type("wait 0.5");
        prm_object = Find<PrmObject>("PrmObject");
        // The chain colour and its flag are set before FadeOutFlg starts the fade-out. After 1.6 s
        // the red image is partway through its fade-in and the black one is gone.
        prm_object.FadeOutInFlg = true;
        prm_object.FadeOutInColor = "red";
        prm_object.FadeOutFlg = true;
        Type("wait 1.6");
        Assert.Matches(@"alpha 0\.\d+", Shown("RedImage(Clone)"));
        Assert.Null(Shown("BlackImage(Clone)"));
    }

    [Fact]
    public void TheTenthTapOnResetRestoresTheFirstStart()
    {
        // Snapshots of the first-start files, taken before any change, are what the reset must
        // reproduce.
        string first_obtain = Data("ObtainData.json").ToJsonString();
        string first_favorites = Data("FavoriteData.json").ToJsonString();
        WriteData("ObtainData.json", first_obtain.Replace("\"flg\":false", "\"flg\":true"));
        WriteData("LevelData.json", "{\"level_data\":[{\"cleared\":true},{\"cleared\":true}]}");
        WriteData("FavoriteData.json", first_favorites.Replace("\"id\":\"\"", "\"id\":\"0_0\""));
        PlayerPrefs.SetInt("easy_mode", 1);
        PlayerPrefs.SetInt("sound_on", 0);
        PlayerPrefs.SetString("lang_str", "en");
        PlayerPrefs.SetInt("first_manual_main", 1);
        PlayerPrefs.SetInt("first_manual_album", 1);
        PlayerPrefs.SetInt("now_album_level", 1);

        // The count starts again whenever the title opens.
        Type(Enumerable.Repeat("tap ResetButton", 9).ToArray());
        // Leaving and reopening the title after nine taps clears the count, so the next 1 + 8 taps
        // change nothing, as the easy_mode and level checks show.
        Go("OptionButton");
        Go("GotoTitleButton");
        Type("tap ResetButton");
        Type(Enumerable.Repeat("tap ResetButton", 8).ToArray());
        Assert.Equal(1, PlayerPrefs.GetInt("easy_mode"));
        Assert.True((bool)Data("LevelData.json")["level_data"][0]["cleared"]);

        // The tenth tap since the title opened restores the files and every key to their
        // first-start values, including sound_on 1 and lang_str jp.
        Type("tap ResetButton");
        Assert.Equal(first_obtain, Data("ObtainData.json").ToJsonString());
        Assert.Equal(first_favorites, Data("FavoriteData.json").ToJsonString());
        Assert.All(Data("LevelData.json")["level_data"].AsArray(), level => Assert.False((bool)level["cleared"]));
        Assert.Equal(0, PlayerPrefs.GetInt("easy_mode"));
        Assert.Equal(1, PlayerPrefs.GetInt("sound_on"));
        Assert.Equal("jp", PlayerPrefs.GetString("lang_str"));
        Assert.Equal(0, PlayerPrefs.GetInt("first_manual_main"));
        Assert.Equal(0, PlayerPrefs.GetInt("first_manual_album"));
        Assert.Equal(0, PlayerPrefs.GetInt("now_album_level"));
    }

    [Fact]
    public void CmdQuitButtonLogsQuitAndEndsTheProgram()
    {
        // The tap prints QUIT and leaves running false.
        Assert.Contains("QUIT", Type("tap CmdQuitButton"));
        Assert.False(running);
    }

    [Fact]
    public void OnlyTheNextLevelToPlayIsOpenInThePicker()
    {
        Go("StageButton");
        var screen = Screen();
        // With no level cleared only lv_0 is at full alpha. lv_1 and LevelButton2 to LevelButton9
        // are at alpha 0.5, and each of these nine carries a lock icon.
        Assert.Equal("(0, 0)", Shown(screen, "lv_0"));
        Assert.Equal("(0, 0) alpha 0.5", Shown(screen, "lv_1"));
        for (int i = 2; i < 10; i++)
        {
            Assert.Equal("(0, 0) alpha 0.5", Shown(screen, "LevelButton" + i));
        }
        Assert.Equal(9, screen.Count(item => item.name == "LockIcon(Clone)"));
        // Tapping the locked lv_1 does not load MainScene, and the picker stays on screen.
        Assert.DoesNotContain("MainScene", Type("tap lv_1", "wait 1"));
        Assert.NotNull(Shown("lv_1"));

        Go("lv_0");
        // "1 / 2" counts the first of the two levels in LevelData.json.
        Assert.Equal("1 / 2", Text("NowLevelText"));
        Type("wait 3");

        // Level 0 is marked cleared on disk before going back, so the picker opens lv_1, eight
        // locks remain, and lv_1 starts level 2 of 2.
        WriteData("LevelData.json", "{\"level_data\":[{\"cleared\":true},{\"cleared\":false}]}");
        Go("CmdBackButton");
        screen = Screen();
        Assert.Equal("(0, 0)", Shown(screen, "lv_1"));
        Assert.Equal(8, screen.Count(item => item.name == "LockIcon(Clone)"));
        Go("lv_1");
        Assert.Equal("2 / 2", Text("NowLevelText"));
    }

    [Fact]
    public void OptionsFlipEasyModeAndSoundAndFollowTheLanguage()
    {
        Go("OptionButton");
        var screen = Screen();
        // The defaults show easy mode off, sound on and the jp labels.
        Assert.NotNull(Shown(screen, "EasyModeOff"));
        Assert.NotNull(Shown(screen, "SoundOn"));
        Assert.NotNull(Shown(screen, "OptionEasymodeJp"));
        Assert.NotNull(Shown(screen, "OptionSoundJp"));
        Assert.Null(Shown(screen, "OptionSoundEn"));

        // EasyModeHit plays the button sound, while the SoundHit tap prints no sound line.
        Assert.Contains("sound: button_down", Type("tap EasyModeHit"));
        Assert.DoesNotContain("sound:", Type("tap SoundHit"));
        screen = Screen();
        Assert.NotNull(Shown(screen, "EasyModeOn"));
        Assert.Null(Shown(screen, "EasyModeOff"));
        Assert.NotNull(Shown(screen, "SoundOff"));
        Assert.Null(Shown(screen, "SoundOn"));

        // Sound off: no effect plays anywhere, and easy mode reaches the game.
        string printed = Go("GotoTitleButton") + Go("StageButton") + Go("lv_0") + Type("wait 3");
        Assert.DoesNotContain("sound:", printed);
        // In easy mode the stage shows 99 in LeftSelectText and sets the time limit to 999.
        Assert.Equal("99", Text("LeftSelectText"));
        Assert.Equal(999f, Find<PrmObject>("PrmObject").RemainingTimeMax);

        // These values are written straight into PlayerPrefs before the options screen opens
        // again, so its labels and switches come from what is stored.
        PlayerPrefs.SetString("lang_str", "en");
        PlayerPrefs.SetInt("easy_mode", 2);
        Go("CmdBackButton");
        Go("CmdBackButton");
        Go("OptionButton");
        screen = Screen();
        Assert.NotNull(Shown(screen, "OptionEasymodeEn"));
        Assert.NotNull(Shown(screen, "OptionSoundEn"));
        Assert.Null(Shown(screen, "OptionEasymodeJp"));
        // Any stored value but 0 counts as on, and a tap turns it off.
        Assert.NotNull(Shown(screen, "EasyModeOn"));
        // A single tap each takes easy mode from 2 to 0 and turns sound back on.
        Type("tap EasyModeHit", "tap SoundHit");
        Assert.Equal(0, PlayerPrefs.GetInt("easy_mode"));
        Assert.NotNull(Shown("SoundOn"));
    }
}
