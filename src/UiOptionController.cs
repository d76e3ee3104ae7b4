/*
 * Shows and toggles the easy-mode and sound settings stored in PlayerPrefs under "easy_mode" and
 * "sound_on". Start finds each Image by its scene object name once, so every named object must
 * exist when the scene opens or Start throws. Each frame, Update reads both keys and "lang_str"
 * again and enables only the matching images. Because of that, the button handlers only write
 * PlayerPrefs, and the screen catches up on the next frame. The handlers also ask PrmObject for a
 * sound effect, and the title button asks it to load the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UiOptionController : MonoBehaviour
{

    PrmObject prm_object;
    UtilObject util_object;

    Image easy_mode_off;
    Image easy_mode_on;
    Image easy_mode_hit;
    Image sound_off;
    Image sound_on;
    Image sound_hit;
    Image goto_title_button;

    Image option_easymode_jp;
    Image option_easymode_en;
    Image option_sound_jp;
    Image option_sound_en;

    // Start is called before the first frame update
    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();

        easy_mode_off = GameObject.Find("EasyModeOff").GetComponent<Image>();
        easy_mode_on = GameObject.Find("EasyModeOn").GetComponent<Image>();
        easy_mode_hit = GameObject.Find("EasyModeHit").GetComponent<Image>();
        sound_off = GameObject.Find("SoundOff").GetComponent<Image>(); 
        sound_on = GameObject.Find("SoundOn").GetComponent<Image>();
        sound_hit = GameObject.Find("SoundHit").GetComponent<Image>();

        option_easymode_jp = GameObject.Find("OptionEasymodeJp").GetComponent<Image>();
        option_easymode_en = GameObject.Find("OptionEasymodeEn").GetComponent<Image>();
        option_sound_jp = GameObject.Find("OptionSoundJp").GetComponent<Image>();
        option_sound_en = GameObject.Find("OptionSoundEn").GetComponent<Image>();

        goto_title_button = GameObject.Find("GotoTitleButton").GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Both images are hidden first so exactly one of the pair ends up shown. Any nonzero value
        // counts as on, and a missing key reads as 0, so it shows as off.
        easy_mode_off.enabled = false;
        easy_mode_on.enabled = false;
        if (PlayerPrefs.GetInt("easy_mode") == 0) {
            easy_mode_off.enabled = true;
        }else{
            easy_mode_on.enabled = true;
        }
        sound_off.enabled = false;
        sound_on.enabled = false;
        // Same pattern as easy mode: 0 or a missing key shows the off image, and any other value
        // shows the on image.
        if (PlayerPrefs.GetInt("sound_on") == 0) {
            sound_off.enabled = true;
        }else{
            sound_on.enabled = true;
        }
        VisibleOptionText();
    }

    /// <summary>
    /// Hides all four label images, then shows the Japanese or English pair. Any stored value other
    /// than "jp" or "en" leaves all four hidden.
    /// </summary>
    void VisibleOptionText(){
        option_easymode_jp.enabled = false;
        option_easymode_en.enabled = false;
        option_sound_jp.enabled = false;
        option_sound_en.enabled = false;
        string _lang = PlayerPrefs.GetString("lang_str");
        switch(_lang){
            case "jp":
                option_easymode_jp.enabled = true;
                option_sound_jp.enabled = true;
                break;
            case "en":
                option_easymode_en.enabled = true;
                option_sound_en.enabled = true;
                break;
        }
    }

    /// <summary>
    /// Flips the stored value between 0 and 1, and any stored value other than 0 becomes 0. The new
    /// image state appears on the next Update, not here.
    /// </summary>
    public void DownEasyMode(){
        if (PlayerPrefs.GetInt("easy_mode") == 0) {
            PlayerPrefs.SetInt("easy_mode", 1);
        }else{
            PlayerPrefs.SetInt("easy_mode", 0);
        }
        prm_object.RequestSe("button_down");
    }

    public void DownSound(){
        if (PlayerPrefs.GetInt("sound_on") == 0) {
            PlayerPrefs.SetInt("sound_on", 1);
        }else{
            PlayerPrefs.SetInt("sound_on", 0);
        }
        prm_object.RequestSe("button_down");
    }

    /// <summary>
    /// Unlike the other handlers, this one requests the scene load before the sound effect.
    /// </summary>
    public void DownGotoTitleButton(){
        prm_object.RequestLoadScene("TitleScene");
        prm_object.RequestSe("button_down");
    }
}
