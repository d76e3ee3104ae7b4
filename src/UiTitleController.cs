/*
 * Runs the title screen. It sets the frame rate, fills in PlayerPrefs defaults that are missing,
 * and routes button presses to scene loads, a language toggle, a quit request and a guarded reset
 * of saved progress. Each frame it shows the language image that matches "lang_str" and, in
 * landscape, pins the quit and reset buttons to the left edge of the stage width. Scene changes
 * and sound effects go through PrmObject, while quitting and the stage width go through
 * UtilObject. The reset clears PrmObject's favorite, level and obtain data and writes every
 * PlayerPrefs key back to its default.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UiTitleController : MonoBehaviour
{
    PrmObject prm_object;
    UtilObject util_object;

    Image stage_button;
    Image album_button;
    Image option_button;
    Image reset_button;
    Image cmd_quit_button;
    int reset_lmt;
    int reset_cnt;

    public List<Image> list_left_button;
    public List<Image> list_right_button;

    Image lang_jp;
    Image lang_en;
    Image lang_hit;

    void Awake(){
        // Set in Awake so the rate applies before Start runs.
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        Debug.Log("***");
        Debug.Log(Application.persistentDataPath);

        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();

        stage_button = GameObject.Find("StageButton").GetComponent<Image>();
        album_button = GameObject.Find("AlbumButton").GetComponent<Image>();
        option_button = GameObject.Find("OptionButton").GetComponent<Image>();
        reset_button = GameObject.Find("ResetButton").GetComponent<Image>();
        // Number of presses DownResetButton needs before it resets. The count is held in this
        // component and is not saved.
        reset_lmt = 10;
        reset_cnt = 0;

        lang_jp = GameObject.Find("LangJp").GetComponent<Image>();
        lang_en = GameObject.Find("LangEn").GetComponent<Image>();
        lang_hit = GameObject.Find("LangHit").GetComponent<Image>();

        cmd_quit_button = GameObject.Find("CmdQuitButton").GetComponent<Image>();

        //初期化
        if (PlayerPrefs.HasKey("level_cnt")) {
            PlayerPrefs.SetInt("level_cnt", 0);
        }
        if (PlayerPrefs.HasKey("now_album_level") == false) {
            PlayerPrefs.SetInt("now_album_level", 0);
        }
        if (PlayerPrefs.HasKey("easy_mode") == false) {
            PlayerPrefs.SetInt("easy_mode", 0);
        }
        if (PlayerPrefs.HasKey("sound_on") == false) {
            // Sound defaults to on (1), and language defaults to "jp".
            PlayerPrefs.SetInt("sound_on", 1);
        }
        if (PlayerPrefs.HasKey("lang_str") == false) {
            PlayerPrefs.SetString("lang_str", "jp");
        }
        if (PlayerPrefs.HasKey("first_manual_main") == false) {
            PlayerPrefs.SetInt("first_manual_main", 0);
        }
        if (PlayerPrefs.HasKey("first_manual_album") == false) {
            PlayerPrefs.SetInt("first_manual_album", 0);
        }

        list_left_button = new List<Image>();
        list_right_button = new List<Image>();
        list_left_button.Add(cmd_quit_button);
        list_left_button.Add(reset_button);
    }

    void Update()
    {
        ControlButtonPosition();
        VisibleLangButton();
    }

    /// <summary>
    /// Hides both language images and shows the one for "jp" or "en". Any other stored value leaves
    /// both hidden.
    /// </summary>
    void VisibleLangButton(){
        lang_jp.enabled = false;
        lang_en.enabled = false;
        string _lang = PlayerPrefs.GetString("lang_str");
        switch(_lang){
            case "jp":
                lang_jp.enabled = true;
                break;
            case "en":
                lang_en.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Returns in portrait. Otherwise it moves every left-list button, quit and reset, to x =
    /// -StageW / 2 and keeps y and z; with a width of 960 that is -480.
    /// </summary>
    void ControlButtonPosition(){
        if (Screen.width < Screen.height) {
            return;
        }
        if (list_left_button.Count < 1) {
            return;
        }
        float left_x = util_object.StageW / 2 * -1;
        float right_x = util_object.StageW / 2;
        for (int i = 0; i < list_left_button.Count; i++) {
            RectTransform rect_back = (RectTransform)list_left_button[i].transform;
            Vector3 pos = rect_back.transform.localPosition;
            rect_back.transform.localPosition = new Vector3(left_x, pos.y, pos.z);
        }
    }

    public void DownStageButton(){
        Debug.Log("STAGE");
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("StageScene");
    }

    public void DownAlbumButton(){
        Debug.Log("ALBUM");
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("AlbumScene");
    }

    public void DownOptionButton(){
        Debug.Log("OPTION");
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("OptionScene");
    }

    /// <summary>
    /// Each press adds one to the count. The first nine presses return early with no sound. The
    /// tenth plays the sound, sets the count back to 0 and wipes the play data, so the next reset
    /// again needs ten presses.
    /// </summary>
    public void DownResetButton(){
        reset_cnt++;
        if (reset_cnt < reset_lmt) {
            return;
        }
        prm_object.RequestSe("button_down");
        reset_cnt = 0;
        InitPlayData();
    }

    /// <summary>
    /// Clears PrmObject's favorite, level and obtain data, then writes every PlayerPrefs key used
    /// here to its default. This includes setting the language back to "jp", which
    /// VisibleLangButton shows on the next frame.
    /// </summary>
    void InitPlayData(){
        Debug.Log("INIT");
        prm_object.InitFavoriteData();
        prm_object.InitLevelData();
        prm_object.InitObtainData();

        // Reset PlayerPrefs
        PlayerPrefs.SetInt("level_cnt", 0);
        PlayerPrefs.SetInt("now_album_level", 0);
        PlayerPrefs.SetInt("easy_mode", 0);
        PlayerPrefs.SetInt("sound_on", 1);
        PlayerPrefs.SetString("lang_str", "jp");
        PlayerPrefs.SetInt("first_manual_main", 0);
        PlayerPrefs.SetInt("first_manual_album", 0);
    }

    public void DownCmdQuitButton(){
        Debug.Log("QUIT");
        util_object.RequestQuit();
    }

    /// <summary>
    /// Toggles the language. Only a stored "jp" becomes "en"; any other value, including "en",
    /// becomes "jp".
    /// </summary>
    public void DownLangHit(){
        prm_object.RequestSe("button_down");
        string _str = "jp";
        if (PlayerPrefs.GetString("lang_str") == "jp") {
            _str = "en";
        }
        PlayerPrefs.SetString("lang_str", _str);
    }
}
