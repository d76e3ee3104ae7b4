/*
 * Plays MainScene's memory game from the screen listing, reading each card's face from what is
 * shown there. Pick turns two cards and finds each face as the CardFrontNum object listed at that
 * card's place. TurnAll sweeps the cards two by two to learn their faces, and ClearLevel and Miss
 * are built on Pick and TurnAll. After each pick the tests wait 2.1 s after a pair and 1.1 s after
 * a miss, because the tests rely on matched cards going 2 s after the second tap and missed faces
 * turning back within 1.1 s.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 8 to 12: the memory game in MainScene, with the card faces read off the screen.
/// </summary>
public class MemoryGameTests : GameTest
{
    /// <summary>
    /// From the title to a round of the level, the cards dealt and a first manual closed.
    /// </summary>
    void StartRound(string level_button = "lv_0")
    {
        // Go waits 1 s and the deal takes about 2 s more, so the extra 2.5 s leaves every card in
        // place before any tap.
        Go("StageButton");
        Go(level_button);
        Type("wait 2.5");
        if (Shown("ManualMainJp(Clone)") != null)
        {
            Type("tap ManualMainJp(Clone)");
        }
    }

    /// <summary>
    /// Turns two cards and reads their faces (K of CardFrontNumK) off the screen, at their places.
    /// </summary>
    (int, int) Pick(int a, int b)
    {
        Type("tap cd_" + a, "tap cd_" + b);
        var screen = Screen();
        return (Face(screen, a), Face(screen, b));
    }

    static int Face(List<(string name, string rest)> screen, int card)
    {
        // A turned card's face is listed at exactly the card's place, so the place string is the
        // key. The digit after CardFrontNum is the face, e.g. CardFrontNum7(Clone) gives 7. Single
        // fails the test if no face, or more than one, lies there.
        string place = Shown(screen, "cd_" + card);
        return screen.Where(item => item.name.StartsWith("CardFrontNum") && item.rest == place)
            .Select(item => item.name["CardFrontNum".Length] - '0').Single();
    }

    /// <summary>
    /// Turns the cards still there two by two, letting each pick resolve; returns the cards left,
    /// by face.
    /// </summary>
    Dictionary<int, List<int>> TurnAll()
    {
        // Maps each face to the cards seen with it in a miss. Pairs that match during the sweep
        // are removed and left out.
        var faces = new Dictionary<int, List<int>>();
        var screen = Screen();
        // The listing is taken once, before any pick, so the sweep skips only the pairs already
        // gone when it started. It covers the twenty cards as cd_0 with cd_1, cd_2 with cd_3, and
        // so on.
        for (int a = 0; a < 20; a += 2)
        {
            if (Shown(screen, "cd_" + a) == null)
            {
                continue;
            }
            var (face_a, face_b) = Pick(a, a + 1);
            // Example: cd_0 shows 3 and cd_1 shows 5, a miss, and later cd_6 shows 5. Then
            // faces[5] is [1, 6], and both cards of that face are known.
            Type(face_a == face_b ? "wait 2.1" : "wait 1.1");
            if (face_a != face_b)
            {
                faces.TryAdd(face_a, new List<int>());
                faces.TryAdd(face_b, new List<int>());
                faces[face_a].Add(a);
                faces[face_b].Add(a + 1);
            }
        }
        return faces;
    }

    /// <summary>
    /// Finds every pair left; returns what was printed on the last one.
    /// </summary>
    string ClearLevel()
    {
        string printed = "";
        // After a full sweep every face left has been seen on both of its cards, so each list of
        // two is a pair that can be taken straight away.
        foreach (var cards in TurnAll().Values.Where(cards => cards.Count == 2))
        {
            Pick(cards[0], cards[1]);
            printed = Type("wait 2.1");
        }
        return printed;
    }

    /// <summary>
    /// Two cards that are not a pair.
    /// </summary>
    (int, int) Miss()
    {
        // Starts at cd_0 on every call and resolves any pair met on the way, so a call may also
        // remove cards. The two cards returned are turned back, and can be picked again for
        // another miss.
        for (int a = 0; ; a += 2)
        {
            var (face_a, face_b) = Pick(a, a + 1);
            Type(face_a == face_b ? "wait 2.1" : "wait 1.1");
            if (face_a != face_b)
            {
                return (a, a + 1);
            }
        }
    }

    [Fact]
    public void ARoundDealsTheCardsThenShowsTheCountersAndTheFallingTimeGauge()
    {
        Go("StageButton");
        // After 1 s the level banner shows and the cards are still coming in from below. 2 s later
        // they are dealt four to a row, 110 apart across from -165 and 150 apart down from 265. So
        // cd_5, at row 1 and column 1, sits at (-55, 115), and cd_19, at row 4 and column 3, sits
        // at (165, -335).
        Type("tap lv_0", "wait 1");
        var screen = Screen();
        Assert.NotNull(Shown(screen, "LevelStart0(Clone)"));
        Assert.Equal("(-165, 265)", Shown(screen, "cd_0"));
        Assert.Equal("(165, -960)", Shown(screen, "cd_19"));
        Type("wait 2");
        screen = Screen();
        Assert.Null(Shown(screen, "LevelStart0(Clone)"));
        Assert.Equal("(165, -335)", Shown(screen, "cd_19"));
        Assert.Equal("(-55, 115)", Shown(screen, "cd_5"));
        Assert.NotNull(Shown(screen, "ManualMainJp(Clone)"));
        Type("tap ManualMainJp(Clone)");
        Assert.Equal("1 / 2", Text("NowLevelText"));
        Assert.Equal("0 / 10", Text("NowCardText"));
        Assert.Equal("30", Text("LeftSelectText"));

        Image bar = Find<Image>("TimeGaugeBar");
        Type("wait 10");
        // The bar's x scale falls with the time left, and the range allows for time spent before
        // the wait. Its blue channel is still 1 after 10 s, it is yellow (1, 1, 0) after 16 s and
        // red (1, 0, 0) after 31 s.
        Assert.InRange(bar.transform.localScale.x, 0.75f, 0.85f);
        Assert.Equal(1f, bar.color.b);
        Type("wait 6");
        Assert.Equal(new Color(1f, 1f, 0f, 1f), bar.color);
        Type("wait 15");
        Assert.Equal(new Color(1f, 0f, 0f, 1f), bar.color);

        // The manual opens on the very first round only.
        Go("CmdBackButton");
        Go("lv_0");
        Type("wait 2.5");
        Assert.Null(Shown("ManualMainJp(Clone)"));
    }

    [Fact]
    public void APairWinsItsPhotoAndAMissCostsAPick()
    {
        StartRound();
        Type("tap cd_0");
        // Tapping a card that is already turned is refused with NG and turns nothing more.
        Assert.Contains("NG", Type("tap cd_0"));
        Assert.Single(Screen(), item => item.name.StartsWith("CardFrontNum"));

        var (a, b) = Miss();
        // A miss costs one pick, and the same miss again costs another. Its fault sound comes
        // between 0.4 s and 0.6 s after the second tap, and both faces turn back within the next
        // 0.5 s.
        Assert.Equal("29", Text("LeftSelectText"));
        Type("tap cd_" + a, "tap cd_" + b);
        Assert.DoesNotContain("photo_fault", Type("wait 0.4"));
        Assert.Contains("sound: photo_fault", Type("wait 0.2"));
        Assert.Equal("28", Text("LeftSelectText"));
        Assert.Equal(2, Screen().Count(item => item.name.StartsWith("CardFrontNum")));
        Type("wait 0.5");
        var screen = Screen();
        Assert.DoesNotContain(screen, item => item.name.StartsWith("CardFrontNum"));
        Assert.NotNull(Shown(screen, "cd_" + a));

        var pair = TurnAll().First(cards => cards.Value.Count == 2);
        // These counts are taken before the pair is picked, to check that exactly one more photo
        // is found and the pair counter rises by one.
        int cards_left = Screen().Count(item => item.name.StartsWith("cd_"));
        int found_before = Data("ObtainData.json")["obtain_data"].AsArray().Count(entry => (bool)entry["flg"]);
        string found = Type("tap cd_" + pair.Value[0], "tap cd_" + pair.Value[1]);
        Assert.Contains("particles: ParticleSplash", found);
        Assert.Contains("sound: photo_get", found);
        screen = Screen();
        string photo = "Photo_0_" + pair.Key + "(Clone)";
        // A pair of face K on the first level shows Photo_0_K scaled below one, plays photo_get
        // and flags entry K of ObtainData.json.
        Assert.Matches(@"scale \(0\.\d+, 0\.\d+\)", Shown(screen, photo));
        Assert.NotNull(Shown(screen, "PhotoGet(Clone)"));
        Assert.NotNull(Shown(screen, "WhiteImage(Clone)"));
        Assert.True((bool)Data("ObtainData.json")["obtain_data"][pair.Key]["flg"]);
        Assert.Equal(found_before + 1, Data("ObtainData.json")["obtain_data"].AsArray().Count(entry => (bool)entry["flg"]));
        // Pairs found equal ten less the pairs still dealt, plus this one. With 14 cards left
        // before the pick, 10 - 7 + 1 gives "4 / 10".
        Assert.Equal((10 - cards_left / 2 + 1) + " / 10", Text("NowCardText"));
        // The pair and its photo stay until 2 s after the second tap: still listed at 1.9 s, gone
        // at 2 s.
        Type("wait 1.9");
        Assert.NotNull(Shown("cd_" + pair.Value[0]));
        Type("wait 0.1");
        screen = Screen();
        Assert.Null(Shown(screen, "cd_" + pair.Value[0]));
        Assert.Null(Shown(screen, "cd_" + pair.Value[1]));
        Assert.Null(Shown(screen, photo));
        Assert.Equal(cards_left - 2, screen.Count(item => item.name.StartsWith("cd_")));

        // A find whose id no saved entry holds marks no other photo as found.
        WriteData("ObtainData.json", Regex.Replace(Data("ObtainData.json").ToJsonString(), @"""id"":""0_\d""", "\"id\":\"\"").Replace("\"flg\":true", "\"flg\":false"));
        // The rewrite above blanks every id of the form 0_ followed by one digit and clears all
        // flags. In the round that follows, a pair plays photo_success and flags no entry.
        Go("CmdBackButton");
        Go("lv_0");
        Type("wait 2.5");
        pair = TurnAll().First(cards => cards.Value.Count == 2);
        found = Type("tap cd_" + pair.Value[0], "tap cd_" + pair.Value[1]);
        Assert.Contains("sound: photo_success", found);
        Assert.DoesNotContain("photo_get", found);
        Assert.DoesNotContain(Data("ObtainData.json")["obtain_data"].AsArray(), entry => (bool)entry["flg"]);
    }

    [Fact]
    public void ClearingALevelOpensTheNextAndClearingAllShowsAllCleared()
    {
        StartRound();
        // Every pair but the first is taken here, so the last pick is known and the end of the
        // round can be timed against it.
        var left = TurnAll().Values.Where(cards => cards.Count == 2).ToList();
        foreach (var cards in left.Skip(1))
        {
            Pick(cards[0], cards[1]);
            Type("wait 2.1");
        }
        // The round ends once the last photo is put away.
        Pick(left[0][0], left[0][1]);
        // No cleared message shows yet on the last pick. It comes with level_cleared after the
        // pair's 2 s, and only the first level is saved as cleared.
        Assert.Null(Shown("MsgLevelCleared(Clone)"));
        Assert.Contains("sound: level_cleared", Type("wait 2.1"));
        var screen = Screen();
        Assert.NotNull(Shown(screen, "MsgLevelCleared(Clone)"));
        Assert.NotNull(Shown(screen, "NextButton"));
        Assert.NotNull(Shown(screen, "AlbumButton"));
        Assert.Equal("10 / 10", Text("NowCardText"));
        Assert.True((bool)Data("LevelData.json")["level_data"][0]["cleared"]);
        Assert.False((bool)Data("LevelData.json")["level_data"][1]["cleared"]);

        // Next opens the second level, which allows 28 picks.
        Type("tap NextButton", "wait 2.5");
        screen = Screen();
        Assert.Null(Shown(screen, "MsgLevelCleared(Clone)"));
        Assert.Null(Shown(screen, "NextButton"));
        Assert.Equal("2 / 2", Text("NowLevelText"));
        Assert.Equal("28", Text("LeftSelectText"));
        Assert.Equal("0 / 10", Text("NowCardText"));
        ClearLevel();
        Assert.NotNull(Shown("MsgAllCleared(Clone)"));
        Assert.True((bool)Data("LevelData.json")["level_data"][1]["cleared"]);
        // Both levels cleared give all twenty photos, ten to a level, since the pairs that match
        // during the sweeps count too.
        Assert.Equal(20, Data("ObtainData.json")["obtain_data"].AsArray().Count(entry => (bool)entry["flg"]));

        // Past the last level comes the first again, where every photo was found before.
        Type("tap NextButton", "wait 2.5");
        Assert.Equal("1 / 2", Text("NowLevelText"));
        var pair = TurnAll().First(cards => cards.Value.Count == 2).Value;
        string found = Type("tap cd_" + pair[0], "tap cd_" + pair[1]);
        Assert.Contains("sound: photo_success", found);
        Assert.DoesNotContain("photo_get", found);
        // A photo found before gives only photo_success: no particles and no PhotoGet.
        Assert.DoesNotContain("particles", found);
        Assert.Null(Shown("PhotoGet(Clone)"));
    }

    [Fact]
    public void OutOfPicksOrTimeTheGameIsOverAndRetryStartsAfresh()
    {
        StartRound();
        var (a, b) = Miss();
        // Miss used the first of the thirty picks, and 29 more misses use the rest. The game-over
        // message shows only after the thirtieth.
        for (int i = 1; i < 30; i++)
        {
            Assert.DoesNotContain("MsgGameover", Type("screen"));
            Type("tap cd_" + a, "tap cd_" + b, "wait 1.1");
        }
        var screen = Screen();
        Assert.NotNull(Shown(screen, "MsgGameover(Clone)"));
        Assert.NotNull(Shown(screen, "RetryButton"));
        Assert.NotNull(Shown(screen, "AlbumButton"));
        Assert.Null(Shown(screen, "NextButton"));
        Assert.Equal("0", Text("LeftSelectText"));
        // Once the game is over, a tap turns no card.
        Type("tap cd_" + a);
        Assert.DoesNotContain(Screen(), item => item.name.StartsWith("CardFrontNum"));

        // Retry deals the same level afresh, with 30 picks and all twenty cards.
        Type("tap RetryButton", "wait 2.5");
        screen = Screen();
        Assert.Null(Shown(screen, "MsgGameover(Clone)"));
        Assert.Null(Shown(screen, "RetryButton"));
        Assert.Equal("30", Text("LeftSelectText"));
        Assert.Equal(20, screen.Count(item => item.name.StartsWith("cd_")));

        // The time runs out: the gauge stops at 0, and the next miss ends the round.
        (a, b) = Miss();
        Type("wait 52");
        Assert.Equal(0f, Find<Image>("TimeGaugeBar").transform.localScale.x);
        Assert.Null(Shown("MsgTimeover(Clone)"));
        Type("tap cd_" + a, "tap cd_" + b, "wait 1.1");
        Assert.NotNull(Shown("MsgTimeover(Clone)"));
        Assert.NotNull(Shown("RetryButton"));
    }

    [Fact]
    public void TheManualStopsTheTimeAndBackAndAlbumLeaveTheGame()
    {
        StartRound();
        Image bar = Find<Image>("TimeGaugeBar");
        Type("tap CmdManualButton");
        Assert.NotNull(Shown("ManualMainJp(Clone)"));
        // The gauge holds still while the manual is open and falls again once it is closed.
        float shown_at = bar.transform.localScale.x;
        Type("wait 3");
        Assert.Equal(shown_at, bar.transform.localScale.x);
        Type("tap ManualMainJp(Clone)", "wait 3");
        Assert.True(bar.transform.localScale.x < shown_at);
        PlayerPrefs.SetString("lang_str", "en");
        Type("tap CmdManualButton");
        Assert.NotNull(Shown("ManualMainEn(Clone)"));
        Type("tap ManualMainEn(Clone)");

        // Back from a round leads to the level select.
        Go("CmdBackButton");
        Assert.NotNull(Shown("lv_0"));

        // AlbumButton, shown once a round is over, opens the album at that level.
        WriteData("LevelData.json", "{\"level_data\":[{\"cleared\":true},{\"cleared\":false}]}");
        // The data marking the first level cleared is written before the level select is opened
        // again through the title.
        Go("CmdBackButton");
        StartRound("lv_1");
        var (a, b) = Miss();
        // Time runs out, and the next miss ends the round and shows AlbumButton. The album then
        // opens at the level just played, level 2.
        Type("wait 52", "tap cd_" + a, "tap cd_" + b, "wait 1.1");
        Go("AlbumButton");
        Assert.Equal("Lv: 2", Text("NowLevelText"));
    }

    [Fact]
    public void LevelsWrapAndTheTimeBonusIsCappedAtTheLevelsTime()
    {
        StartRound();
        PrmObject prm_object = Find<PrmObject>("PrmObject");
        // LevelCnt wraps over the two levels: 2 becomes 0 and -1 becomes 1.
        prm_object.LevelCnt = 2;
        Assert.Equal(0, prm_object.LevelCnt);
        prm_object.LevelCnt = -1;
        Assert.Equal(1, prm_object.LevelCnt);
        // At level index 1, InitSelectLeftCnt gives 28 picks and 50 s. LevelCnt is then set back
        // to 0 for the round on screen.
        prm_object.InitSelectLeftCnt();
        Assert.Equal(28, prm_object.SelectLeftCnt);
        Assert.Equal(50f, prm_object.RemainingTimeSec);
        prm_object.LevelCnt = 0;

        // A pair gives a second back, but never more than the level's time.
        var pair = TurnAll().First(cards => cards.Value.Count == 2).Value;
        // The time is set between the two taps, so the pair's bonus counts from 10 s and gives 11
        // s.
        Type("tap cd_" + pair[0]);
        prm_object.RemainingTimeSec = 10f;
        Type("tap cd_" + pair[1]);
        Assert.Equal(11f, prm_object.RemainingTimeSec);
        // The setter clamps: -1 becomes 0, and 60 becomes 50, the first level's time.
        prm_object.RemainingTimeSec = -1f;
        Assert.Equal(0f, prm_object.RemainingTimeSec);
        prm_object.RemainingTimeSec = 60f;
        Assert.Equal(50f, prm_object.RemainingTimeSec);
    }
}
