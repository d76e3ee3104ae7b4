/*
 * Drives the album screen's on-screen controls. Start looks up the album controller, the shared
 * parameter objects and every button or label by scene name. Update then rebuilds their visibility
 * each frame from the album's zoom state and the favorites flag. Button handlers and arrow keys
 * change the photo index, album level or favorites mode on AlbumController and PrmObject, which
 * redraw through MovePhoto, DestroyPhotoList or ClosePhoto. A manual overlay is created from a
 * language-specific prefab, closes on a click, and opens by itself the first time the screen
 * starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UiAlbumController : MonoBehaviour
{
    AlbumController album_controller;
    FavoriteDataObject favorite_data_object;
    PrmObject prm_object;
    UtilObject util_object;
    // ---
    public GameObject ManualAlbumJp;
    public GameObject ManualAlbumEn;
    /// <summary>
    /// Holds the open manual overlay; null means none is shown, which DownCmdManualButton and
    /// DestroyManualImage both rely on.
    /// </summary>
    GameObject manual_image;
    // ---
    Image next_level_button;
    Image back_level_button;
    Image photo_close_button;
    Image photo_favorite_button;
    TextMeshProUGUI now_level_text;
    TextMeshProUGUI now_photo_text;
    TextMeshProUGUI now_favorite_text;
    Image cmd_back_button;
    Image cmd_manual_button;
    Image photo_favorite_off;
    Image photo_favorite_on;
    Image photo_favorite_bg;
    Image photo_favorite_badge;
    /// <summary>
    /// Badge position read once in Start; Update puts the badge here for a favorite photo and 40
    /// units to the left of it otherwise.
    /// </summary>
    Vector3 default_pos_badge;
    /// <summary>
    /// Buttons pinned to the left and right screen edges by ControlButtonPosition; Start replaces
    /// whatever the Inspector assigned with new lists.
    /// </summary>
    public List<Image> list_left_button;
    public List<Image> list_right_button;
    Image favorite_title;
    Image photo_zoom_button;
    Image goto_favorite_button;
    Image goto_album_button;
    Image msg_nofavorite_jp;
    Image msg_nofavorite_en;

    void Start()
    {
        // GameObject.Find only returns active objects, so every named object below must be active
        // when Start runs, and Update uses all of these references without null checks.
        album_controller = GameObject.Find("AlbumCanvas").GetComponent<AlbumController>();
        favorite_data_object = GameObject.Find("FavoriteDataObject").GetComponent<FavoriteDataObject>();
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();
        // ---
        next_level_button = GameObject.Find("NextLevelButton").GetComponent<Image>();
        back_level_button = GameObject.Find("BackLevelButton").GetComponent<Image>();
        photo_close_button = GameObject.Find("PhotoCloseButton").GetComponent<Image>();
        photo_favorite_button = GameObject.Find("PhotoFavoriteButton").GetComponent<Image>();
        photo_favorite_off = GameObject.Find("PhotoFavoriteOff").GetComponent<Image>();
        photo_favorite_on = GameObject.Find("PhotoFavoriteOn").GetComponent<Image>();
        photo_favorite_badge = GameObject.Find("PhotoFavoriteBadge").GetComponent<Image>();
        // Captured before Update ever moves the badge, so it holds the layout position.
        default_pos_badge = photo_favorite_badge.transform.localPosition;
        now_level_text = GameObject.Find("NowLevelText").GetComponent<TextMeshProUGUI>();
        now_photo_text = GameObject.Find("NowPhotoText").GetComponent<TextMeshProUGUI>();
        now_favorite_text = GameObject.Find("NowFavoriteText").GetComponent<TextMeshProUGUI>();
        cmd_back_button = GameObject.Find("CmdBackButton").GetComponent<Image>();
        cmd_manual_button = GameObject.Find("CmdManualButton").GetComponent<Image>();
        favorite_title = GameObject.Find("FavoriteTitle").GetComponent<Image>();
        photo_favorite_bg = GameObject.Find("PhotoFavoriteBg").GetComponent<Image>();
        photo_zoom_button = GameObject.Find("PhotoZoomButton").GetComponent<Image>();
        goto_favorite_button = GameObject.Find("GotoFavoriteButton").GetComponent<Image>();
        goto_album_button = GameObject.Find("GotoAlbumButton").GetComponent<Image>();
        msg_nofavorite_jp = GameObject.Find("MsgNofavoriteJp").GetComponent<Image>();
        msg_nofavorite_en = GameObject.Find("MsgNofavoriteEn").GetComponent<Image>();
        // ---
        list_left_button = new List<Image>();
        list_right_button = new List<Image>();
        // ---
        list_left_button.Add(cmd_back_button);
        list_left_button.Add(photo_close_button);
        list_right_button.Add(cmd_manual_button);
        // ---
        if (PlayerPrefs.GetInt("first_manual_album") == 0)
        {
            PlayerPrefs.SetInt("first_manual_album", 1);
            DownCmdManualButton();
        }
    }

    void Update()
    {
        // Every control is hidden here and re-enabled below for the current mode, so visibility
        // depends only on this frame's state. The level arrows end enabled in both modes unless
        // the favorites list view turns them off again.
        cmd_back_button.enabled = true;
        next_level_button.enabled = false;
        back_level_button.enabled = false;
        now_photo_text.enabled = false;
        now_level_text.enabled = false;
        now_favorite_text.enabled = false;
        photo_close_button.enabled = false;
        photo_favorite_button.enabled = false;
        cmd_manual_button.enabled = false;
        photo_favorite_off.enabled = false;
        photo_favorite_on.enabled = false;
        photo_favorite_badge.enabled = false;
        photo_favorite_bg.enabled = false;
        photo_zoom_button.enabled = false;
        favorite_title.enabled = false;
        goto_favorite_button.enabled = false;
        goto_album_button.enabled = false;
        next_level_button.enabled = true;
        back_level_button.enabled = true;
        msg_nofavorite_jp.enabled = false;
        msg_nofavorite_en.enabled = false;
        // ---
        if (album_controller.PhotoZoomFlg == true)
        {
            cmd_back_button.enabled = false;
            // Numbers are shown 1-based: level 0 and photo index 2 read as "Lv: 1 - 3".
            now_photo_text.text = "Lv: " + (album_controller.NowAlbumLevel + 1).ToString() + " - " + (album_controller.NowSelectPhotoNum + 1).ToString();
            now_photo_text.enabled = true;
            now_favorite_text.text = prm_object.CountListFavoriteData().ToString() + " / " + prm_object.ListFavoriteData.Count.ToString();
            now_favorite_text.enabled = true;
            photo_close_button.enabled = true;
            // The favorite button appears only for a photo whose NowObtaionPhotoFlg is true.
            photo_favorite_button.enabled = album_controller.NowObtaionPhotoFlg;
            photo_favorite_badge.enabled = true;
            if (album_controller.PhotoZoomFavoriteFlg == true)
            {
                photo_favorite_on.enabled = true;
                photo_favorite_badge.transform.localPosition = default_pos_badge;
            }
            else
            {
                photo_favorite_off.enabled = true;
                photo_favorite_badge.transform.localPosition = new Vector3(default_pos_badge.x - 40f, default_pos_badge.y, default_pos_badge.z);
            }
            photo_favorite_bg.enabled = true;
            photo_zoom_button.enabled = true;
            // ---
            if (prm_object.VisibleFavoriteFlg == true)
            {
                now_photo_text.text = "Fov: " + (album_controller.NowSelectPhotoNum + 1).ToString();
            }
        }
        else
        {
            now_level_text.text = "Lv: " + (album_controller.NowAlbumLevel + 1).ToString();
            now_level_text.enabled = true;
            cmd_manual_button.enabled = true;
            goto_favorite_button.enabled = true;
            // Favorites list view: among the commands only the return-to-album button stays. An
            // empty favorites list shows the no-favorites message in the saved language, and any
            // lang_str other than jp or en shows neither message.
            if (prm_object.VisibleFavoriteFlg == true)
            {
                now_level_text.text = "Favorite";
                next_level_button.enabled = false;
                back_level_button.enabled = false;
                cmd_manual_button.enabled = false;
                goto_favorite_button.enabled = false;
                goto_album_button.enabled = true;
                if (prm_object.CountListFavoriteData() <= 0)
                {
                    switch (PlayerPrefs.GetString("lang_str"))
                    {
                        case "jp":
                            msg_nofavorite_jp.enabled = true;
                            break;
                            case "en":
                            msg_nofavorite_en.enabled = true;
                            break;
                    }
                }
            }
        }
        // ---
        ControlButtonPosition();
        // ---
        CheckKeyboard();
    }

    void CheckKeyboard()
    {
        // Because of the else-if, one arrow press is handled per frame, with right taking
        // precedence; the keys call the same handlers as the on-screen arrows.
        if(Input.GetKeyDown(KeyCode.RightArrow) == true)
        {
            DownNextLevelButton();
        }
        else if(Input.GetKeyDown(KeyCode.LeftArrow) == true)
        {
            DownBackLevelButton();
        }
    }

    void ControlButtonPosition()
    {
        // Portrait screens keep the buttons' layout positions. In landscape, a StageW of 1920 puts
        // the left buttons at x = -960 and the right ones at x = 960, keeping y and z.
        if (Screen.width < Screen.height)
        {
            return;
        }
        // Only the left list is checked; the right-hand loop just runs zero times when its list is
        // empty.
        if (list_left_button.Count < 1)
        {
            return;
        }
        float pos_x_left = util_object.StageW / 2 * -1f;
        float pos_x_right = util_object.StageW / 2 * 1f;
        for (int i = 0; i < list_left_button.Count; i++)
        {
            {
                Image target = list_left_button[i];
                Vector3 target_pos = target.transform.localPosition;
                target.transform.localPosition = new Vector3(pos_x_left, target_pos.y, target_pos.z);
            }
        }
        for (int i = 0; i < list_right_button.Count; i++)
        {
            {
                Image target = list_right_button[i];
                Vector3 target_pos = target.transform.localPosition;
                target.transform.localPosition = new Vector3(pos_x_right, target_pos.y, target_pos.z);
            }
        }
    }

    /// <summary>
    /// In zoom view the arrows step the photo index and MovePhoto shows it. In the list view they
    /// step the album level and DestroyPhotoList(true) rebuilds the list. No bounds are checked
    /// here, and the sound plays even when nothing moves.
    /// </summary>
    public void DownNextLevelButton()
    {
        prm_object.RequestSe("card_move");
        if (album_controller.PhotoZoomFlg == true)
        {
            if (prm_object.VisibleFavoriteFlg == true)
            {
                // With zero favorites there is no photo to step to, so the index is left
                // unchanged.
                if (prm_object.CountListFavoriteData() > 0)
                {
                    album_controller.NowSelectPhotoNum++;
                    album_controller.MovePhoto();
                }
            }
            else
            {
                album_controller.NowSelectPhotoNum++;
                album_controller.MovePhoto();
            }
        }
        else
        {
            album_controller.NowAlbumLevel++;
            album_controller.DestroyPhotoList(true);
        }
    }

    /// <summary>
    /// Mirror of DownNextLevelButton, decrementing the photo index or album level instead.
    /// </summary>
    public void DownBackLevelButton()
    {
        prm_object.RequestSe("card_move");
        if (album_controller.PhotoZoomFlg == true)
        {
            if (prm_object.VisibleFavoriteFlg == true)
            {
                if (prm_object.CountListFavoriteData() > 0)
                {
                    album_controller.NowSelectPhotoNum--;
                    album_controller.MovePhoto();
                }
            }
            else
            {
                album_controller.NowSelectPhotoNum--;
                album_controller.MovePhoto();
            }
        }
        else
        {
            album_controller.NowAlbumLevel--;
            album_controller.DestroyPhotoList(true);
        }
    }

    public void DownPhotoZoomButton()
    {
        album_controller.DownObtainPhotoZoom();
        prm_object.RequestSe("card_move");
    }

    // ---

    public void DownGotoTitleButton()
    {
        Debug.Log("Goto Title");
    }

    public void DownGotoFavoriteButton()
    {
        Debug.Log("Goto Favorite");
    }

    public void DownPhotoCloseButton()
    {
        Debug.Log("Photo Close");
        album_controller.ClosePhoto();
        prm_object.RequestSe("button_down");
    }

    /// <summary>
    /// Only obtained photos can be marked. If CheckListFavoriteData already reports the id, the
    /// zoom flag is just refreshed from HasListFavoriteData. Otherwise the id is added and saved,
    /// unless the count has reached FavoriteLmt; in that case nothing changes and no sound plays.
    /// </summary>
    public void DownPhotoFavoriteButton()
    {
        Debug.Log("Photo Favorite");
        string select_photo_id = "";
        if (album_controller.NowObtaionPhotoFlg == false)
        {
            return;
        }
        select_photo_id = album_controller.PhotoZoomId;
        if (prm_object.CheckListFavoriteData(select_photo_id) == true)
        {
            album_controller.PhotoZoomFavoriteFlg = prm_object.HasListFavoriteData(select_photo_id);
            prm_object.RequestSe("button_down");
        }
        else
        {
            if (prm_object.CountListFavoriteData() >= prm_object.FavoriteLmt)
            {
                return;
            }
            prm_object.UpdateListFavoriteData(select_photo_id);
            // The list is updated first, then UpdateFavoriteData runs, and only then is the flag
            // read back from the list.
            prm_object.UpdateFavoriteData();
            album_controller.PhotoZoomFavoriteFlg = prm_object.HasListFavoriteData(select_photo_id);
            prm_object.RequestSe("button_down");
        }
   }

    public void DownCmdBackButton()
    {
        // In favorites mode Back returns to the album by toggling the mode off. Otherwise it sets
        // PrmObject up for a black fade-out to TitleScene.
        if (prm_object.VisibleFavoriteFlg == true)
        {
            DownCmdFavoriteButton();
        }
        else
        {
            prm_object.LoadingScene = "TitleScene";
            prm_object.FadeColor = "black";
            prm_object.FadeOutFlg = true;
            prm_object.RequestSe("button_down");
        }
    }

    public void DownCmdFavoriteButton()
    {
        // Any zoomed photo is closed before the mode flips, and the list is then rebuilt under the
        // new mode.
        album_controller.ClosePhoto();
        prm_object.VisibleFavoriteFlg = (prm_object.VisibleFavoriteFlg == true) ? false : true;
        album_controller.DestroyPhotoList(true);
        prm_object.RequestSe("button_down");
    }

    public void DownCmdManualButton()
    {
        // Only one overlay exists at a time; a second press while it is open does nothing.
        if (manual_image != null)
        {
            return;
        }
        // lang_str must be jp or en, because the lines after the switch use manual_image.
        switch (PlayerPrefs.GetString("lang_str"))
        {
            case "jp":
                manual_image = Instantiate(ManualAlbumJp, Vector3.zero, Quaternion.identity);
                break;
            case "en":
                manual_image = Instantiate(ManualAlbumEn, Vector3.zero, Quaternion.identity);
                break;
        }
        // 画像を左クリックでdestroyにするイベントへ変更します
        manual_image.transform.SetParent(this.transform, false);
        manual_image.AddComponent<EventTrigger>();
        EventTrigger tg = manual_image.GetComponent<EventTrigger>();
        EventTrigger.Entry myEvtClick = new EventTrigger.Entry();
        myEvtClick.eventID = EventTriggerType.PointerClick;
        // A click anywhere on the overlay removes it.
        myEvtClick.callback.AddListener((eventDate) => { DestroyManualImage(); });
        tg.triggers.Add(myEvtClick);
        prm_object.RequestSe("button_down");
    }

    void DestroyManualImage()
    {
        if (manual_image == null)
        {
            return;
        }
        Destroy(manual_image);
        // Clearing the field lets the manual be opened again.
        manual_image = null;
        prm_object.RequestSe("button_down");
    }

}
