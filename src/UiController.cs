/*
 * Runs the in-game HUD. Each frame it shows the level, card count and remaining selections from
 * PrmObject, counts down and colors the time gauge, and shows the retry, next and album buttons
 * when PrmObject raises the retry or next flags. Public methods create and remove the level-start
 * banner and the cleared, gameover or timeover message. The retry and next handlers clear their
 * flag and set InitGameFlg, while album and back load other scenes. A language-specific manual
 * overlay closes on click and opens by itself once, when a banner is first removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UiController : MonoBehaviour
{
    /// <summary>
    /// Ten banner prefabs; InitLevelStart puts them in a list indexed by LevelCnt.
    /// </summary>
    public GameObject LevelStart0;
    public GameObject LevelStart1;
    public GameObject LevelStart2;
    public GameObject LevelStart3;
    public GameObject LevelStart4;
    public GameObject LevelStart5;
    public GameObject LevelStart6;
    public GameObject LevelStart7;
    public GameObject LevelStart8;
    public GameObject LevelStart9;
    public GameObject MsgLevelCleared;
    public GameObject MsgAllCleared;
    public GameObject MsgGameover;
    public GameObject MsgTimeover;
    public GameObject ManualMainJp;
    public GameObject ManualMainEn;
    /// <summary>
    /// These hold the banner, message and manual instances currently shown; null means none.
    /// </summary>
    GameObject level_start;
    GameObject msg_image;
    PrmObject prm_object;
    UtilObject util_object;
    TextMeshProUGUI now_level_text;
    TextMeshProUGUI now_card_text;
    TextMeshProUGUI left_select_text;
    GameObject manual_image;
    // ---
    Image retry_button;
    Image next_button;
    Image album_button;
    Image ui_black_image;
    Image cmd_back_button;
    Image cmd_manual_button;
    List<Image> list_left_button;
    List<Image> list_right_button;
    List<GameObject> list_level_start;
    Image time_gauge_bar;
    Image time_gauge_line;
    TextMeshProUGUI time_gauge_text;
    /// <summary>
    /// Gauge color taken from the scene, restored while more than 70% of the time remains.
    /// </summary>
    Color color_bar_def;

    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();
        now_level_text = GameObject.Find("NowLevelText").GetComponent<TextMeshProUGUI>();
        now_card_text = GameObject.Find("NowCardText").GetComponent<TextMeshProUGUI>();
        left_select_text = GameObject.Find("LeftSelectText").GetComponent<TextMeshProUGUI>();
        retry_button = GameObject.Find("RetryButton").GetComponent<Image>();
        next_button = GameObject.Find("NextButton").GetComponent<Image>();
        album_button = GameObject.Find("AlbumButton").GetComponent<Image>();
        ui_black_image = GameObject.Find("UiBlackImage").GetComponent<Image>();
        cmd_back_button = GameObject.Find("CmdBackButton").GetComponent<Image>();
        cmd_manual_button = GameObject.Find("CmdManualButton").GetComponent<Image>();
        time_gauge_bar = GameObject.Find("TimeGaugeBar").GetComponent<Image>();
        time_gauge_line = GameObject.Find("TimeGaugeLine").GetComponent<Image>();
        time_gauge_text = GameObject.Find("TimeGaugeText").GetComponent<TextMeshProUGUI>();
        // Read before any countdown recolors the bar.
        color_bar_def = time_gauge_bar.color;
        // ---
        InitLevelStart();
        InitVisibleButton();
        // ---
        list_left_button = new List<Image>();
        list_right_button = new List<Image>();
        // ---
        list_left_button.Add(cmd_back_button);
        list_right_button.Add(cmd_manual_button);
    }

    public void CreateLevelStart()
    {
            // LevelCnt selects the prefab, so it must be 0 to 9; level 0 shows LevelStart0.
            level_start = Instantiate(list_level_start[prm_object.LevelCnt], Vector3.zero, Quaternion.identity);
            level_start.transform.SetParent(this.transform, false);
    }

    public void DestroyLevelStart()
    {
        if (level_start == null)
        {
            return;
        }
        Destroy(level_start);
        level_start = null;
        // ---
        if (PlayerPrefs.GetInt("first_manual_main") == 0)
        {
            PlayerPrefs.SetInt("first_manual_main", 1);
            DownCmdManualButton();
        }
    }

    void InitVisibleButton()
    {
        retry_button.enabled = false;
        next_button.enabled = false;
        album_button.enabled = false;
        ui_black_image.enabled = false;
    }

    void Update()
    {
        // ---
        string now_level_str = (prm_object.LevelCnt + 1).ToString();
        string max_level_str = (prm_object.LevelLmt + 1).ToString();
        now_level_text.text = now_level_str + " / " + max_level_str;
        string now_card_str = prm_object.ObtainCnt.ToString();
        string obtain_card_str = prm_object.ObtainLmt.ToString();
        now_card_text.text = now_card_str + " / " + obtain_card_str;
        left_select_text.text = prm_object.SelectLeftCnt.ToString();
        // ---
        if (prm_object.RetryGameFlg == true)
        {
            VisibleRetryButton();
        }
        if (prm_object.NextGameFlg == true)
        {
            VisibleNextButton();
        }
        // ---
        cmd_back_button.enabled = false;
        cmd_manual_button.enabled = false;
        if (prm_object.CardSelectFlg == true)
        {
            cmd_back_button.enabled = true;
            cmd_manual_button.enabled = true;
            if (level_start != null)
            {
                cmd_back_button.enabled = false;
                cmd_manual_button.enabled = false;
            }
        }
        // ---
        ControlButtonPosition();
        // ---
        ControlRemainingTime();
    }

    void ControlRemainingTime()
    {
        // The timer runs only while cards are being selected and selections remain. No retry, next
        // or card-back flag may be set, time must be left and the manual must be closed, so
        // opening the manual pauses it.
        if (prm_object.CardSelectFlg == false)
        {
            return;
        }
        if (prm_object.SelectLeftCnt <= 0)
        {
            return;
        }
        if (prm_object.RetryGameFlg == true)
        {
            return;
        }
        if (prm_object.NextGameFlg == true)
        {
            return;
        }
        if (prm_object.CardBackPosFlg == true)
        {
            return;
        }
        if (prm_object.RemainingTimeSec <= 0)
        {
            return;
        }
        if (manual_image != null)
        {
            return;
        }
        // Example: 30 s left of a 60 s maximum gives a rate of 0.5, so the bar is scaled to half
        // width and turned yellow. At 0.4 or below it turns red. Once the time reaches 0 or less,
        // the check above stops further countdown.
        prm_object.RemainingTimeSec -= Time.deltaTime;
        float time_rate = prm_object.RemainingTimeSec / prm_object.RemainingTimeMax;
        Vector3 target_scl = time_gauge_bar.transform.localScale;
        time_gauge_bar.transform.localScale = new Vector3(time_rate, target_scl.y, target_scl.z);
        if (time_rate > 0.7f)
        {
            time_gauge_bar.color = color_bar_def;
        }
        else if (time_rate > 0.4f)
        {
            time_gauge_bar.color = new Color(255f / 255f, 255f / 255f, 0f / 255f, 255f / 255f);
        }
        else
        {
            time_gauge_bar.color = new Color(255f / 255f, 0f / 255f, 0f / 255f, 255f / 255f);
        }
        // ---
    }

    void ControlButtonPosition()
    {
        // Both lists must be non-empty here before buttons are pinned to minus and plus StageW /
        // 2.
        if (Screen.width < Screen.height)
        {
            return;
        }
        if (list_left_button.Count < 1)
        {
            return;
        }
        if (list_right_button.Count < 1)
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
    /// Retry and next each show the album button alongside them.
    /// </summary>
    void VisibleRetryButton()
    {
        retry_button.enabled = true;
        album_button.enabled = true;
    }

    void VisibleNextButton()
    {
        next_button.enabled = true;
        album_button.enabled = true;
    }

    public void CreateMsgCleared()
    {
        // The three level-data calls run before LevelAllClearedFlg is read, so the message choice
        // sees whatever they set.
        prm_object.UpdateListLevelData();
        prm_object.UpdateLevelData();
        prm_object.CheckListLevelData();
        if (prm_object.LevelAllClearedFlg == true)
        {
            msg_image = Instantiate(MsgAllCleared, Vector3.zero, Quaternion.identity);
        }
        else
        {
            msg_image = Instantiate(MsgLevelCleared, Vector3.zero, Quaternion.identity);
        }
        msg_image.transform.SetParent(this.transform, false);
        Vector3 tmp_pos = msg_image.transform.localPosition;
        // Keeps the prefab's x and z but sets y to 200 in this object's local space.
        msg_image.transform.localPosition = new Vector3(tmp_pos.x, 200f, tmp_pos.z);
        prm_object.RequestSe("level_cleared");
   }

    public void CreateMsgGameover(string _t)
    {
        // _t must be gameover or timeover, because msg_image is used right after the switch.
        switch (_t)
        {
            case "gameover":
                msg_image = Instantiate(MsgGameover, Vector3.zero, Quaternion.identity);
                break;
            case "timeover":
                msg_image = Instantiate(MsgTimeover, Vector3.zero, Quaternion.identity);
                break;
        }
        msg_image.transform.SetParent(this.transform, false);
        Vector3 tmp_pos = msg_image.transform.localPosition;
        msg_image.transform.localPosition = new Vector3(tmp_pos.x, 200f, tmp_pos.z);
        prm_object.RequestSe("gameover");
    }

    public void DestroyMsg()
    {
        // Does nothing when no message is shown, so both button handlers can call it
        // unconditionally.
        if (msg_image == null)
        {
            return;
        }
        Destroy(msg_image);
        msg_image = null;
    }

    public void DownRetryButton()
    {
        Debug.Log("RETRY");
        // ---
        prm_object.RequestSe("button_down");
        // Clearing the flag stops Update from showing the buttons again, and InitGameFlg is set
        // for a new round.
        prm_object.RetryGameFlg = false;
        prm_object.InitGameFlg = true;
        // ---
        DestroyMsg();
        InitVisibleButton();
    }

    public void DownNextButton()
    {
        Debug.Log("NEXT");
        // ---
        prm_object.RequestSe("button_down");
        prm_object.NextGameFlg = false;
        // LevelCnt is incremented before InitGameFlg is set, so the next round uses the new level;
        // no bound against LevelLmt is checked here.
        prm_object.LevelCnt++;
        prm_object.InitGameFlg = true;
        // ---
        DestroyMsg();
        InitVisibleButton();
    }

    public void DownAlbumButton()
    {
        // Saves the current level under now_album_level before loading AlbumScene.
        PlayerPrefs.SetInt("now_album_level", prm_object.LevelCnt);
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("AlbumScene");
    }

    public void DownCmdBackButton()
    {
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("StageScene");
    }

    public void DownCmdManualButton()
    {
        // Only one overlay exists at a time, and lang_str must be jp or en for the lines after the
        // switch.
        if (manual_image != null)
        {
            return;
        }
        switch (PlayerPrefs.GetString("lang_str"))
        {
            case "jp":
                manual_image = Instantiate(ManualMainJp, Vector3.zero, Quaternion.identity);
                break;
            case "en":
                manual_image = Instantiate(ManualMainEn, Vector3.zero, Quaternion.identity);
                break;
        }
        // 画像を左クリックでdestroyにするイベントへ変更します
        manual_image.transform.SetParent(this.transform, false);
        manual_image.AddComponent<EventTrigger>();
        EventTrigger tg = manual_image.GetComponent<EventTrigger>();
        EventTrigger.Entry myEvtClick = new EventTrigger.Entry();
        myEvtClick.eventID = EventTriggerType.PointerClick;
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
        // Clearing the field lets the countdown in ControlRemainingTime resume and lets the manual
        // open again.
        Destroy(manual_image);
        manual_image = null;
        prm_object.RequestSe("button_down");
    }

    void InitLevelStart()
    {
        // Order matters: the list index is the level number that CreateLevelStart uses.
        list_level_start = new List<GameObject>();
        // ---
        list_level_start.Add(LevelStart0);
        list_level_start.Add(LevelStart1);
        list_level_start.Add(LevelStart2);
        list_level_start.Add(LevelStart3);
        list_level_start.Add(LevelStart4);
        list_level_start.Add(LevelStart5);
        list_level_start.Add(LevelStart6);
        list_level_start.Add(LevelStart7);
        list_level_start.Add(LevelStart8);
        list_level_start.Add(LevelStart9);
    }

}
