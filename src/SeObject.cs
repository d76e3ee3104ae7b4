/*
 * Plays a named sound effect once through a single AudioSource at a fixed volume of 0.5. RequestSe
 * returns without playing when PlayerPrefs "sound_on" is 0, and also when the key is missing,
 * because GetInt then returns 0. A name with no matching case plays nothing. Each clip is set in
 * the Inspector, and adding a sound needs both a new field and a new case.
 */
using UnityEngine;

public class SeObject : MonoBehaviour
{
    [SerializeField]
    AudioSource audio_source;
    //SE追加する場合は、変数と再生判定を追加する
    [SerializeField]
    AudioClip se_button_down;
    [SerializeField]
    AudioClip se_card_move;
    [SerializeField]
    AudioClip se_card_turn;

    [SerializeField]
    AudioClip se_photo_fault;
    [SerializeField]
    AudioClip se_photo_success;
    [SerializeField]
    AudioClip se_photo_get;
    [SerializeField]
    AudioClip se_level_cleared;
    [SerializeField]
    AudioClip se_gameover;

    float sound_val;
    // Start is called before the first frame update
    void Start()
    {
        // Set in Start, so a request made before Start runs plays at volume 0.
        sound_val = 0.5f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    //シーンを使いまわすとDontDestroyOnLoad使うのがなんか面倒になるので重複させる
    public void RequestSe(string _n)
    {
        //サウンド再生の停止
        if (PlayerPrefs.GetInt("sound_on") == 0)
        {
            return;
        }
        float _target_vol = sound_val;
        //プログラム２行で済むので、音量を直接指定していく
        switch (_n)
        {
            case "button_down":
                // PlayOneShot lets overlapping effects play on the one source without cutting each
                // other off.
                audio_source.PlayOneShot(se_button_down, _target_vol);
                break;
            case "card_move":
                audio_source.PlayOneShot(se_card_move, _target_vol);
                break;
            case "card_turn":
                audio_source.PlayOneShot(se_card_turn, _target_vol);
                break;

            case "photo_fault":
                audio_source.PlayOneShot(se_photo_fault, _target_vol);
                break;
            case "photo_success":
                audio_source.PlayOneShot(se_photo_success, _target_vol);
                break;
            case "photo_get":
                audio_source.PlayOneShot(se_photo_get, _target_vol);
                break;
            case "level_cleared":
                audio_source.PlayOneShot(se_level_cleared, _target_vol);
                break;
            case "gameover":
                audio_source.PlayOneShot(se_gameover, _target_vol);
                break;

            default:
                break;
        }

    }

}
