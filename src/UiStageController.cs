/*
 * Builds the level select screen. It asks PrmObject to load level data, dims locked level buttons,
 * places lock icons over them, and loads the main scene with the chosen level when an unlocked
 * button is pressed. Level buttons are found by the names "LevelButton0" upward and renamed "lv_"
 * plus their index. DownStageButton parses that new name, so the two methods depend on each other.
 * Each frame in landscape, the back button is pinned to the left edge of the stage width given by
 * UtilObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class UiStageController : MonoBehaviour
{
    public GameObject LockIcon;

    PrmObject prm_object;
    UtilObject util_object;

    List<Image> list_level_button;
    List<GameObject> list_lock_icon;

    Image cmd_back_button;

    Image goto_title_button;

    public List<Image> list_left_button;
    public List<Image> list_right_button;

    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();

        goto_title_button = GameObject.Find("GotoTitleButton").GetComponent<Image>();

        prm_object.LoadLevelData();

        //レベルボタン設定
        list_level_button = new List<Image>();
        list_lock_icon = new List<GameObject>();
        // Alpha for the next locked button. The first locked button keeps alpha 1.0 and gets no
        // lock icon; each later locked one is drawn at 0.5 with an icon. For example, with
        // ListLevelData [true, true, false, false], button 2 stays opaque and pressable, and
        // button 3 is dimmed and locked.
        float invisible_level = 1.0f;
        // Covers indexes 0 to LevelLmt inclusive, so ListLevelData needs at least LevelLmt + 1
        // entries.
        for (int i = 0; i < (prm_object.LevelLmt + 1); i++) {
            Image img_level = GameObject.Find("LevelButton" + i.ToString()).GetComponent<Image>();
            img_level.name = "lv_" + i.ToString();
            Color col = img_level.color;
            if (prm_object.ListLevelData[i] == false) {
                img_level.color = new Color(col.r, col.g, col.b, invisible_level);
                if (invisible_level < 0.9f) {
                    GameObject lock_icon = Instantiate(LockIcon, Vector3.zero, Quaternion.identity);
                    lock_icon.transform.SetParent(gameObject.transform, false);
                    lock_icon.transform.localPosition = img_level.transform.localPosition;
                    list_lock_icon.Add(lock_icon);
                }
                invisible_level = 0.5f;
            }
            list_level_button.Add(img_level);
        }
        //未開放レベルは暗く
        for (int i = 0; i < (10 - (prm_object.LevelLmt + 1)); i++) {
            Image img_level = GameObject.Find("LevelButton" + (i + (prm_object.LevelLmt + 1)).ToString()).GetComponent<Image>();
            Color col = img_level.color;
            img_level.color = new Color(col.r, col.g, col.b, 0.5f);
            GameObject lock_icon = Instantiate(LockIcon, Vector3.zero, Quaternion.identity);
            lock_icon.transform.SetParent(gameObject.transform, false);
            lock_icon.transform.localPosition = img_level.transform.localPosition;
        }

        cmd_back_button = GameObject.Find("CmdBackButton").GetComponent<Image>();

        // Only the back button goes into the left list; the right list stays empty.
        list_left_button = new List<Image>();
        list_right_button = new List<Image>();
        list_left_button.Add(cmd_back_button);
    }

    // Update is called once per frame
    void Update()
    {
        ControlButtonPosition();
    }

    /// <summary>
    /// Returns in portrait. Otherwise it sets each left-list button's local x to minus half of
    /// StageW, keeping y and z. StageW / 2 is integer division, so a width of 960 gives x = -480.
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

    /// <summary>
    /// Reads the pressed object from the pointer event and ignores buttons with alpha below 0.9,
    /// which are the dimmed locked ones. The level number is the text after the underscore in the
    /// name set in Start, so pressing "lv_3" stores 3 in "level_cnt" before the main scene is
    /// requested.
    /// </summary>
    public void DownStageButton(BaseEventData data){    
        GameObject btn = ((PointerEventData)data).pointerEnter;
        Color col = btn.GetComponent<Image>().color;
        if (col.a < 0.9f) {
            return;
        }
        Debug.Log(btn.name);
        //レベル番号
        int lv = int.Parse(btn.name.Split("_")[1]);
        PlayerPrefs.SetInt("level_cnt", lv);
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("MainScene");
    }

    public void DownCmdBackButton(){
        prm_object.RequestSe("button_down");
        prm_object.RequestLoadScene("TitleScene");
    }
}
