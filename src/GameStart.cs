/*
 * Builds every scene's objects in code and hands control to Host's command loop. Main registers
 * five builder delegates by name, and Host.Run then loads TitleScene by calling its builder; each
 * later scene load removes all scene objects and calls the named builder again. Every builder
 * begins with BuildCommon, then adds a controller on a canvas object, its child images and texts,
 * and wires taps to that controller's handlers. Prefab and sound fields are filled by reflection
 * on field names, so each name here must match a field declared on the controller exactly.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// The program's start. No scene file exists, so each of the five scenes is built here in code, as
/// Unity would load it, with blank placeholder art and sounds, and registered by name for
/// SceneManager.LoadScene. Then TitleScene runs on the commands typed on standard input.
/// </summary>
public static class GameStart
{
    public static void Main()
    {
        // Registration must come first, because Host.Start looks the first scene up by name; an
        // unregistered name only prints a message and leaves the scene empty.
        RegisterScenes();
        Host.Run(Console.In, "TitleScene");
    }

    /// <summary>
    /// RegisterScene stores by key, so registering a name again replaces its builder rather than
    /// adding a second one.
    /// </summary>
    public static void RegisterScenes()
    {
        Host.RegisterScene("TitleScene", BuildTitleScene);
        Host.RegisterScene("StageScene", BuildStageScene);
        Host.RegisterScene("MainScene", BuildMainScene);
        Host.RegisterScene("AlbumScene", BuildAlbumScene);
        Host.RegisterScene("OptionScene", BuildOptionScene);
    }

    /// <summary>
    /// Every scene starts with these, in this order: it is the scenes' script execution order, since
    /// the data objects read PrmObject's paths in their Start.
    /// </summary>
    static void BuildCommon()
    {
        Add<PrmObject>("PrmObject");
        Add<UtilObject>("UtilObject");
        // AddComponent calls Awake at once, so SeObject's Awake runs before the fields below are
        // set; only Start and later calls see the audio source and clips.
        SeObject se_object = Add<SeObject>("SeObject");
        // Unity's serializer fills SeObject's private fields from the scene.
        SetSerialized(se_object, "audio_source", se_object.gameObject.AddComponent<AudioSource>());
        // Each name fills the field "se_" plus that name, e.g. "card_move" fills se_card_move; a
        // name with no matching private field makes GetField return null and SetValue throw.
        foreach (string se_name in new[] { "button_down", "card_move", "card_turn", "photo_fault", "photo_success", "photo_get", "level_cleared", "gameover" })
        {
            // An AudioClip is not a GameObject, so it never enters the scene; its name is what
            // PlayOneShot prints.
            AudioClip clip = new AudioClip();
            clip.name = se_name;
            SetSerialized(se_object, "se_" + se_name, clip);
        }
        FadeController fade_controller = Add<FadeController>("FadeCanvas");
        // These four take Prefab's default 1920 by 1080, the same size that Screen reports.
        fade_controller.BlackImage = Prefab("BlackImage", new Color(0f, 0f, 0f, 1f));
        fade_controller.WhiteImage = Prefab("WhiteImage", new Color(1f, 1f, 1f, 1f));
        fade_controller.RedImage = Prefab("RedImage", new Color(1f, 0f, 0f, 1f));
        fade_controller.PinkImage = Prefab("PinkImage", new Color(1f, 0.75f, 0.8f, 1f));
        SetPrefabs(fade_controller, 100, 100, "LoadingImage");
        Add<ObtainDataObject>("ObtainDataObject");
        Add<LevelDataObject>("LevelDataObject");
        Add<FavoriteDataObject>("FavoriteDataObject");
    }

    static void BuildTitleScene()
    {
        BuildCommon();
        // Every scene names its controller's object UiCanvas; a load removes all old objects
        // before building, so GameObject.Find never meets two of them.
        UiTitleController title = Add<UiTitleController>("UiCanvas");
        Transform ui = title.transform;
        Wire(AddImage("StageButton", ui), data => title.DownStageButton());
        Wire(AddImage("AlbumButton", ui), data => title.DownAlbumButton());
        Wire(AddImage("OptionButton", ui), data => title.DownOptionButton());
        Wire(AddImage("ResetButton", ui), data => title.DownResetButton());
        // These two get no trigger: a tap still finds them while their Image is enabled, but Send
        // finds no EventTrigger, so nothing happens.
        AddImage("LangJp", ui);
        AddImage("LangEn", ui);
        Wire(AddImage("LangHit", ui), data => title.DownLangHit());
        Wire(AddImage("CmdQuitButton", ui), data => title.DownCmdQuitButton());
    }

    static void BuildStageScene()
    {
        BuildCommon();
        UiStageController stage = Add<UiStageController>("UiCanvas");
        SetPrefabs(stage, 100, 100, "LockIcon");
        Transform ui = stage.transform;
        for (int i = 0; i < 10; i++)
        {
            // All ten buttons share one handler and pass the event data on; Host sets its
            // pointerEnter to the tapped object, which is how the handler can tell LevelButton3
            // from LevelButton7.
            Wire(AddImage("LevelButton" + i, ui), data => stage.DownStageButton(data));
        }
        Wire(AddImage("CmdBackButton", ui), data => stage.DownCmdBackButton());
        // Both buttons are wired to the same back handler.
        Wire(AddImage("GotoTitleButton", ui), data => stage.DownCmdBackButton());
    }

    static void BuildMainScene()
    {
        BuildCommon();
        UiController ui_controller = Add<UiController>("UiCanvas");
        SetPrefabs(ui_controller, 100, 100, "MsgLevelCleared", "MsgAllCleared", "MsgGameover", "MsgTimeover", "ManualMainJp", "ManualMainEn");
        for (int i = 0; i < 10; i++)
        {
            SetPrefabs(ui_controller, 100, 100, "LevelStart" + i);
        }
        Transform ui = ui_controller.transform;
        foreach (string text_name in new[] { "NowLevelText", "NowCardText", "LeftSelectText", "TimeGaugeText" })
        {
            AddText(text_name, ui);
        }
        Wire(AddImage("RetryButton", ui), data => ui_controller.DownRetryButton());
        Wire(AddImage("NextButton", ui), data => ui_controller.DownNextButton());
        Wire(AddImage("AlbumButton", ui), data => ui_controller.DownAlbumButton());
        AddImage("UiBlackImage", ui);
        Wire(AddImage("CmdBackButton", ui), data => ui_controller.DownCmdBackButton());
        Wire(AddImage("CmdManualButton", ui), data => ui_controller.DownCmdManualButton());
        AddImage("TimeGaugeBar", ui);
        AddImage("TimeGaugeLine", ui);

        ObtainController obtain_controller = Add<ObtainController>("ObtainCanvas");
        SetPhotoPrefabs(obtain_controller);
        SetPrefabs(obtain_controller, 100, 100, "PhotoGet");
        Add<ParticleSystem>("ParticleSplash");

        CardController card_controller = Add<CardController>("CardCanvas");
        // Cards use a 100 by 140 size, unlike the 100 by 100 of the other small prefabs.
        SetPrefabs(card_controller, 100, 140, "CardBack");
        for (int i = 0; i < 10; i++)
        {
            SetPrefabs(card_controller, 100, 140, "CardFrontNum" + i);
        }
    }

    static void BuildAlbumScene()
    {
        BuildCommon();
        AlbumController album_controller = Add<AlbumController>("AlbumCanvas");
        // Only the album canvas gets a Canvas component.
        album_controller.gameObject.AddComponent<Canvas>();
        SetPhotoPrefabs(album_controller);
        SetPrefabs(album_controller, 600, 800, "PhotoNotFound");
        SetPrefabs(album_controller, 100, 100, "LockIcon", "FavoriteExchangeButton", "FavoriteBadge");

        UiAlbumController ui_album = Add<UiAlbumController>("UiCanvas");
        SetPrefabs(ui_album, 100, 100, "ManualAlbumJp", "ManualAlbumEn");
        Transform ui = ui_album.transform;
        foreach (string text_name in new[] { "NowLevelText", "NowPhotoText", "NowFavoriteText" })
        {
            AddText(text_name, ui);
        }
        Wire(AddImage("NextLevelButton", ui), data => ui_album.DownNextLevelButton());
        Wire(AddImage("BackLevelButton", ui), data => ui_album.DownBackLevelButton());
        Wire(AddImage("PhotoCloseButton", ui), data => ui_album.DownPhotoCloseButton());
        Wire(AddImage("PhotoFavoriteButton", ui), data => ui_album.DownPhotoFavoriteButton());
        foreach (string image_name in new[] { "PhotoFavoriteOff", "PhotoFavoriteOn", "PhotoFavoriteBadge", "PhotoFavoriteBg" })
        {
            AddImage(image_name, ui);
        }
        Wire(AddImage("PhotoZoomButton", ui), data => ui_album.DownPhotoZoomButton());
        AddImage("FavoriteTitle", ui);
        Wire(AddImage("GotoFavoriteButton", ui), data => ui_album.DownCmdFavoriteButton());
        // Both buttons call the same handler, which moves between album and favourites.
        Wire(AddImage("GotoAlbumButton", ui), data => ui_album.DownCmdFavoriteButton());
        Wire(AddImage("CmdBackButton", ui), data => ui_album.DownCmdBackButton());
        Wire(AddImage("CmdManualButton", ui), data => ui_album.DownCmdManualButton());
        AddImage("MsgNofavoriteJp", ui);
        AddImage("MsgNofavoriteEn", ui);
    }

    static void BuildOptionScene()
    {
        BuildCommon();
        UiOptionController option = Add<UiOptionController>("UiCanvas");
        Transform ui = option.transform;
        AddImage("EasyModeOff", ui);
        AddImage("EasyModeOn", ui);
        Wire(AddImage("EasyModeHit", ui), data => option.DownEasyMode());
        AddImage("SoundOff", ui);
        AddImage("SoundOn", ui);
        Wire(AddImage("SoundHit", ui), data => option.DownSound());
        foreach (string image_name in new[] { "OptionEasymodeJp", "OptionEasymodeEn", "OptionSoundJp", "OptionSoundEn" })
        {
            AddImage(image_name, ui);
        }
        Wire(AddImage("GotoTitleButton", ui), data => option.DownGotoTitleButton());
    }

    /// <summary>
    /// The new object enters the open scene with a RectTransform as its first component, which the
    /// transform property relies on; a MonoBehaviour's Awake has run before this returns.
    /// </summary>
    static T Add<T>(string name) where T : Component, new()
    {
        GameObject obj = new GameObject();
        obj.name = name;
        return obj.AddComponent<T>();
    }

    static Image AddImage(string name, Transform parent)
    {
        Image image = Add<Image>(name);
        // Host's SetParent ignores the flag and keeps the local position; Remove later takes
        // children down with their parent.
        image.transform.SetParent(parent, false);
        return image;
    }

    static void AddText(string name, Transform parent)
    {
        Add<TextMeshProUGUI>(name).transform.SetParent(parent, false);
    }

    /// <summary>
    /// As the inspector wires a button: a tap on the object calls the handler.
    /// </summary>
    static void Wire(Image button, Action<BaseEventData> handler)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        // Host's tap sends PointerDown and then PointerClick only if the object still exists, so a
        // handler on PointerDown runs even when it destroys the button.
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener(handler);
        button.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
    }

    /// <summary>
    /// A blank placeholder prefab: an object with an Image of this colour and size.
    /// </summary>
    static GameObject Prefab(string name, Color color, float width = 1920f, float height = 1080f)
    {
        // Host.Prefab makes an object outside the scene with a RectTransform, so the cast below
        // holds; components added to it get no Awake until Instantiate copies them into the scene.
        GameObject prefab = Host.Prefab(name);
        prefab.AddComponent<Image>().color = color;
        ((RectTransform)prefab.transform).sizeDelta = new Vector2(width, height);
        return prefab;
    }

    /// <summary>
    /// Fills the controller's public prefab fields of these names with white placeholders of one size.
    /// </summary>
    static void SetPrefabs(MonoBehaviour controller, float width, float height, params string[] names)
    {
        foreach (string name in names)
        {
            // GetField with no flags finds only public instance fields; a misspelt name returns
            // null and throws here. Each name gets its own new prefab object.
            controller.GetType().GetField(name).SetValue(controller, Prefab(name, new Color(1f, 1f, 1f, 1f), width, height));
        }
    }

    static void SetPhotoPrefabs(MonoBehaviour controller)
    {
        for (int lv = 0; lv < 10; lv++)
        {
            for (int num = 0; num < 10; num++)
            {
                // Builds names from both indexes, e.g. lv 3 and num 7 give "Photo_3_7", a hundred
                // fields in all.
                SetPrefabs(controller, 600, 800, "Photo_" + lv + "_" + num);
            }
        }
    }

    static void SetSerialized(SeObject se_object, string field, object value)
    {
        // The fields are private, so the lookup needs the NonPublic and Instance flags.
        typeof(SeObject).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(se_object, value);
    }
}
