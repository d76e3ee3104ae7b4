/*
 * Checks the album against saved data that each test writes into its own data folder. Found and
 * Favorites rewrite ObtainData.json and FavoriteData.json before the album is opened, and
 * SavedFavorites reads back what the game wrote. A file changed during a test is only seen after
 * the album is left and opened again. The tests type taps, arrow keys, drags and waits through
 * GameTest and compare the screen listing, where a line gives an object's position and, for some
 * objects, an alpha and a scale.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 13 to 15: the album, its enlarged photo and the favourites.
/// </summary>
public class AlbumTests : GameTest
{
    /// <summary>
    /// Marks these photos found in ObtainData.json.
    /// </summary>
    void Found(params string[] ids)
    {
        // Reads the file that the program wrote at launch and sets flg on each entry whose id is
        // listed. Listed ids with no entry are passed over, and entries not listed keep their
        // flag.
        JsonNode data = Data("ObtainData.json");
        foreach (JsonNode entry in data["obtain_data"].AsArray().Where(entry => ids.Contains((string)entry["id"])))
        {
            entry["flg"] = true;
        }
        WriteData("ObtainData.json", data.ToJsonString());
    }

    void Favorites(params string[] ids)
    {
        // Always writes fifteen slots: the ids fill the first slots in order and the rest hold "".
        // So Favorites("0_3") gives 0_3 and then fourteen empty slots, Favorites() empties all of
        // them, and ids past the fifteenth are dropped.
        var slots = Enumerable.Range(0, 15).Select(i => new JsonObject { ["id"] = i < ids.Length ? ids[i] : "" });
        WriteData("FavoriteData.json", new JsonObject { ["favorite_data"] = new JsonArray(slots.ToArray<JsonNode>()) }.ToJsonString());
    }

    string[] SavedFavorites()
    {
        // Gives slot ids in saved order, with "" for a free slot. The tests call this right after
        // a tap, so it shows what the game saved at once.
        return Data("FavoriteData.json")["favorite_data"].AsArray().Select(slot => (string)slot["id"]).ToArray();
    }

    void OpenAlbum()
    {
        // The album's manual may or may not show, so it is closed by a tap only when it is listed,
        // and later taps reach the grid either way.
        Go("AlbumButton");
        if (Shown("ManualAlbumJp(Clone)") != null)
        {
            Type("tap ManualAlbumJp(Clone)");
        }
    }

    [Fact]
    public void TheGridShowsTheLevelsPhotosAndPagesThroughTheLevels()
    {
        Found("0_0", "0_3", "1_2");
        Favorites("0_3");
        Go("AlbumButton");
        Assert.NotNull(Shown("ManualAlbumJp(Clone)"));
        Type("tap ManualAlbumJp(Clone)");
        // A level's photos lie three to a row, 110 apart across and 140 apart down from (-110,
        // 270). 0_3 is row 1, column 0, giving (-110, 130), and 0_9 is row 3, giving (-110, -150).
        var screen = Screen();
        Assert.Equal("Lv: 1", Text("NowLevelText"));
        Assert.Equal("(-110, 270) scale (0.15, 0.15)", Shown(screen, "0_0"));
        Assert.Equal("(-110, 130) scale (0.15, 0.15)", Shown(screen, "0_3"));
        // Photos not yet found are listed at alpha 0.5, and each one carries a lock icon: ten
        // photos less the two found makes eight.
        Assert.Equal("(0, 270) alpha 0.5 scale (0.15, 0.15)", Shown(screen, "0_1"));
        Assert.Equal("(-110, -150) alpha 0.5 scale (0.15, 0.15)", Shown(screen, "0_9"));
        Assert.Equal(8, screen.Count(item => item.name == "LockIcon(Clone)"));
        // The one badge belongs to 0_3, the only favourite, and sits 40 left of it and 40 above
        // it.
        Assert.Equal("(-150, 170)", Shown(screen, "FavoriteBadge(Clone)"));
        Assert.Single(screen, item => item.name == "FavoriteBadge(Clone)");

        Type("tap NextLevelButton");
        screen = Screen();
        Assert.Equal("Lv: 2", Text("NowLevelText"));
        // 1_2 is third in its row, so x = -110 + 2 × 110 = 110. It is the level's only find, hence
        // nine locks.
        Assert.Equal("(110, 270) scale (0.15, 0.15)", Shown(screen, "1_2"));
        Assert.Null(Shown(screen, "0_0"));
        Assert.Equal(9, screen.Count(item => item.name == "LockIcon(Clone)"));
        // With two levels, Next from level 2 and Back from level 1 both wrap round, and the arrow
        // keys step the same way.
        Type("tap NextLevelButton");
        Assert.Equal("Lv: 1", Text("NowLevelText"));
        Type("tap BackLevelButton");
        Assert.Equal("Lv: 2", Text("NowLevelText"));
        Type("key RightArrow", "wait 0.1");
        Assert.Equal("Lv: 1", Text("NowLevelText"));
        Type("key LeftArrow", "wait 0.1");
        Assert.Equal("Lv: 2", Text("NowLevelText"));

        Type("tap CmdManualButton");
        Assert.NotNull(Shown("ManualAlbumJp(Clone)"));
        Type("tap ManualAlbumJp(Clone)");
        Go("CmdBackButton");
        Assert.NotNull(Shown("StageButton"));

        // The manual opens on the first visit only; the album opens at the level seen last.
        PlayerPrefs.SetString("lang_str", "en");
        Go("AlbumButton");
        Assert.Null(Shown("ManualAlbumJp(Clone)"));
        Assert.Equal("Lv: 2", Text("NowLevelText"));
        // The language is read when the manual is shown, so with lang_str at en the English manual
        // opens.
        Type("tap CmdManualButton");
        Assert.NotNull(Shown("ManualAlbumEn(Clone)"));
    }

    [Fact]
    public void AFoundPhotoEnlargesStepsZoomsAndDrags()
    {
        Found("0_3");
        OpenAlbum();
        // An unfound photo opens nothing: no photo counter appears and the grid stays.
        Type("tap 0_1");
        Assert.Null(Shown("NowPhotoText"));
        Assert.NotNull(Shown("0_1"));

        Type("tap 0_3", "wait 1");
        var screen = Screen();
        // The counter shows the level and the photo's 1-based place, so 0_3 reads "Lv: 1 - 4". The
        // enlarged photo is centred and the grid is hidden.
        Assert.Equal("Lv: 1 - 4", Text("NowPhotoText"));
        Assert.Equal("0 / 15", Text("NowFavoriteText"));
        Assert.Equal("(0, 0)", Shown(screen, "Photo_0_3(Clone)"));
        Assert.NotNull(Shown(screen, "PhotoFavoriteButton"));
        Assert.Null(Shown(screen, "0_0"));

        // In the photo view, Next steps to the level's next photo. 0_4 is not found, so a
        // not-found image is shown instead and the favourite button goes.
        Type("tap NextLevelButton", "wait 1");
        screen = Screen();
        Assert.Equal("Lv: 1 - 5", Text("NowPhotoText"));
        Assert.NotNull(Shown(screen, "PhotoNotFound(Clone)"));
        Assert.Null(Shown(screen, "Photo_0_3(Clone)"));
        Assert.Null(Shown(screen, "PhotoFavoriteButton"));
        // The selection wraps within the level's ten photos.
        Type(Enumerable.Repeat("tap BackLevelButton", 5).ToArray());
        // From 5, the five Back taps go 4, 3, 2, 1 and then 10. Next from 10 gives 1, and three
        // more reach 4 again.
        Assert.Equal("Lv: 1 - 10", Text("NowPhotoText"));
        Type("tap NextLevelButton");
        Assert.Equal("Lv: 1 - 1", Text("NowPhotoText"));
        Type(Enumerable.Repeat("tap NextLevelButton", 3).ToArray());
        Assert.Equal("Lv: 1 - 4", Text("NowPhotoText"));

        Type("tap PhotoZoomButton", "wait 1");
        Assert.Equal("(0, 0) scale (1.3, 1.3)", Shown("Photo_0_3(Clone)"));
        // A drag moves the photo by how far the pointer moved since the previous drag event, not
        // to the pointer. 960, 540 to 1060, 640 adds (100, 100), and 500, 500 to 490, 530 then
        // adds (-10, 30), giving (90, 130).
        Type("drag Photo_0_3(Clone) 960 540", "drag Photo_0_3(Clone) 1060 640", "drop Photo_0_3(Clone)");
        Assert.Equal("(100, 100) scale (1.3, 1.3)", Shown("Photo_0_3(Clone)"));
        Type("drag Photo_0_3(Clone) 500 500", "drag Photo_0_3(Clone) 490 530", "drop Photo_0_3(Clone)");
        Assert.StartsWith("(90, 130)", Shown("Photo_0_3(Clone)"));
        // Zooming steps the scale through 1.3 and 2, keeping the dragged position. The step back
        // to unscaled recentres the photo, and its line then has no scale part.
        Type("tap PhotoZoomButton", "wait 1");
        Assert.Equal("(90, 130) scale (2, 2)", Shown("Photo_0_3(Clone)"));
        Type("tap PhotoZoomButton", "wait 1");
        Assert.Equal("(0, 0)", Shown("Photo_0_3(Clone)"));

        Type("tap PhotoCloseButton");
        screen = Screen();
        Assert.Null(Shown(screen, "Photo_0_3(Clone)"));
        Assert.Null(Shown(screen, "NowPhotoText"));
        Assert.NotNull(Shown(screen, "0_0"));
        Assert.Equal("Lv: 1", Text("NowLevelText"));
    }

    [Fact]
    public void FavouritesAreAddedRemovedCappedShownAndSwapped()
    {
        Found("0_3", "0_4", "0_5");
        OpenAlbum();
        // The favourites page shows "Favorite" as its title and hides the level arrows. With
        // nothing saved it shows the Japanese no-favourite message, since lang_str is not yet en.
        Type("tap GotoFavoriteButton");
        var screen = Screen();
        Assert.Equal("Favorite", Text("NowLevelText"));
        Assert.NotNull(Shown(screen, "MsgNofavoriteJp"));
        Assert.NotNull(Shown(screen, "GotoAlbumButton"));
        Assert.Null(Shown(screen, "NextLevelButton"));
        Type("tap GotoAlbumButton");
        Assert.Equal("Lv: 1", Text("NowLevelText"));

        // The favourite button toggles and saves at once: on puts 0_3 in the first slot and shows
        // 1 / 15, and off empties the slot again.
        Type("tap 0_3", "tap PhotoFavoriteButton");
        Assert.NotNull(Shown("PhotoFavoriteOn"));
        Assert.Equal("1 / 15", Text("NowFavoriteText"));
        Assert.Equal("0_3", SavedFavorites()[0]);
        Type("tap PhotoFavoriteButton");
        Assert.NotNull(Shown("PhotoFavoriteOff"));
        Assert.Equal("0 / 15", Text("NowFavoriteText"));
        Assert.All(SavedFavorites(), id => Assert.Equal("", id));

        // Each goes to the first free slot; a removal closes the gap.
        foreach (string step in new[] { "tap PhotoFavoriteButton", "tap NextLevelButton", "tap PhotoFavoriteButton", "tap NextLevelButton", "tap PhotoFavoriteButton" })
        {
            Type(step);
        }
        Assert.Equal(new[] { "0_3", "0_4", "0_5", "" }, SavedFavorites().Take(4));
        // Back returns to 0_4. Removing it closes the gap, leaving 0_3, 0_5, and adding it again
        // puts it in the first free slot, after 0_5.
        Type("tap BackLevelButton", "tap PhotoFavoriteButton", "tap PhotoFavoriteButton");
        Assert.Equal(new[] { "0_3", "0_5", "0_4", "" }, SavedFavorites().Take(4));
        Assert.Equal(15, SavedFavorites().Length);

        Type("tap PhotoCloseButton");
        Assert.Equal(3, Screen().Count(item => item.name == "FavoriteBadge(Clone)"));
        Type("tap GotoFavoriteButton");
        screen = Screen();
        Assert.Equal("Favorite", Text("NowLevelText"));
        Assert.Null(Shown(screen, "MsgNofavoriteJp"));
        Assert.NotNull(Shown(screen, "0_5"));
        Assert.NotNull(Shown(screen, "ex_1"));
        Assert.NotNull(Shown(screen, "ex_2"));
        // Tapping ex_1 swaps the first two saved favourites, 0_3 and 0_5.
        Type("tap ex_1");
        Assert.Equal(new[] { "0_5", "0_3", "0_4" }, SavedFavorites().Take(3));
        Type("tap 0_4");
        // Here the counter shows the favourite's 1-based slot: 0_4 is third, and Next from the
        // last slot wraps to the first, now 0_5.
        Assert.Equal("Fov: 3", Text("NowPhotoText"));
        Type("tap NextLevelButton");
        Assert.Equal("Fov: 1", Text("NowPhotoText"));
        Assert.NotNull(Shown("Photo_0_5(Clone)"));
        Type("tap PhotoCloseButton", "tap CmdBackButton");
        // Back from the favourites returns to the level grid, not the title.
        Assert.Equal("Lv: 1", Text("NowLevelText"));

        // Past 15 the button does nothing.
        Favorites("1_0", "1_1", "1_2", "1_3", "1_4", "1_5", "1_6", "1_7", "1_8", "1_9", "0_0", "0_1", "0_2", "0_3", "0_4");
        PlayerPrefs.SetString("lang_str", "en");
        // The full file written above is read only when the album opens again, hence the trip to
        // the title and back.
        Go("CmdBackButton");
        OpenAlbum();
        Type("tap 0_5", "tap PhotoFavoriteButton");
        Assert.Equal("15 / 15", Text("NowFavoriteText"));
        Assert.NotNull(Shown("PhotoFavoriteOff"));
        Assert.DoesNotContain("0_5", SavedFavorites());
        // After the file is emptied and the album reopened, the no-favourite message is in
        // English, since lang_str is still en.
        Favorites();
        Go("PhotoCloseButton");
        Go("CmdBackButton");
        OpenAlbum();
        Type("tap GotoFavoriteButton");
        Assert.NotNull(Shown("MsgNofavoriteEn"));
    }
}
