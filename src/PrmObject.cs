/*
 * Holds game state shared across scenes: the current level, that level's selection and time
 * limits, fade requests, and in-memory lists of favorites, obtained photos and cleared levels.
 * Start finds helper objects by name, restores the level from PlayerPrefs, derives the limits and
 * picks the save-file paths; the three data objects it finds do the actual file loading and
 * saving. Callers change a list through an UpdateList method, which sets a dirty flag, then call
 * the matching Update method, which writes through the data object only when that flag is set and
 * then clears it. Fade and scene-load requests are only stored here; nothing in this class acts on
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrmObject : MonoBehaviour
{
    public SeObject se_object;
    public FadeController fade_controller;

    /// <summary>
    /// Found by name in Start; these objects read and write the JSON files whose paths this class
    /// exposes.
    /// </summary>
    ObtainDataObject obtain_data_object;
    LevelDataObject level_data_object;
    FavoriteDataObject favorite_data_object;
    int level_cnt;
    int level_lmt;
    int obtain_cnt;
    int obtain_lmt;
    /// <summary>
    /// Per-level selection budget, set by InitSelectLeftCnt from the level; the count below is
    /// reset to it and then lowered by callers through SelectLeftCnt.
    /// </summary>
    int select_left_max;
    int select_left_cnt;

    bool init_game_flg;
    bool retry_game_flg;
    bool next_game_flg;

    //お気に入りデータファイルのパス
    string favorite_file_path;
    //お気に入りに登録する上限数
    int favorite_lmt;
    //お気に入りデータ
    List<string> list_favorite_data;

    //各レベルの写真の上限数
    int photo_lmt = 10;
    //写真枚数の合計
    int photo_all_lmt;

    //取得済みデータファイルのパス
    string obtain_file_path;
    //取得済みデータ
    List<Hashtable> list_obtain_data;
    /// <summary>
    /// Dirty flag: set when an entry in the obtained list changes, cleared once UpdateObtainData
    /// has saved.
    /// </summary>
    bool update_obtain_flg;


    //情報ファイルのパス
    string level_file_path;
    //情報
    List<bool> list_level_data;
    /// <summary>
    /// Dirty flag for the cleared-level list, handled the same way by UpdateLevelData.
    /// </summary>
    bool update_level_flg;

    bool update_favolite_flg;
    /// <summary>
    /// Recomputed by CheckListLevelData; it is true only when every entry in the level list is
    /// true.
    /// </summary>
    bool level_all_cleared_flg;


    //画面フェードイン
    bool fadein_flg;
    //画面フェードアウト
    bool fadeout_flg;
    //フェードカラー
    string fade_color = "";

    bool fade_flash_flg;
    /// <summary>
    /// Defaults copied into the current fade speeds in Start; callers may change the current speeds
    /// through FadeInSpd and FadeOutSpd.
    /// </summary>
    float fadein_spd_def;
    float fadeout_spd_def;
    float fadein_spd;
    float fadeout_spd;

    bool fade_out_in_flg;
    string fade_out_in_color = "";

    string loading_scene;

    //アルバムシーン用
    int now_album_level;
    bool visible_favorite_flg;
    bool card_select_flg;

    /// <summary>
    /// Time limit for the current level; RemainingTimeSec is clamped to the range 0 to this value.
    /// </summary>
    float remaining_time_max;
    float remaining_time_sec;
    float remaining_time_ext;

    bool card_back_pos_flg;

    //フレームレートを変えてくれる
    void Awake()
    {
        // Caps rendering at 60 frames per second; Awake runs before Start.
        Application.targetFrameRate = 60;
    }

    // Start is called before the first frame update
    void Start()
    {
        //参照用のインスタンス取得
        se_object = GameObject.Find("SeObject").GetComponent<SeObject>();
        fade_controller = GameObject.Find("FadeCanvas").GetComponent<FadeController>();

        // GameObject.Find returns null when no object has this name, so a missing object makes
        // GetComponent throw here.
        obtain_data_object = GameObject.Find("ObtainDataObject").GetComponent<ObtainDataObject>();
        level_data_object = GameObject.Find("LevelDataObject").GetComponent<LevelDataObject>();
        favorite_data_object = GameObject.Find("FavoriteDataObject").GetComponent<FavoriteDataObject>();

        //ゲーム開始時
        level_cnt = 0;
        level_lmt = 1;
        // The saved level replaces 0 only when the key exists, so a first run starts at level 0.
        if (PlayerPrefs.HasKey("level_cnt"))
        {
            level_cnt = PlayerPrefs.GetInt("level_cnt", level_cnt);
        }

        obtain_cnt = 0;
        obtain_lmt = 0;

        // Must run after level_cnt is restored, since both limits are derived from it.
        InitSelectLeftCnt();

        init_game_flg = false;
        retry_game_flg = false;
        next_game_flg = false;

        //お気に入りデータ
        if (Application.isMobilePlatform)
        {
            // persistentDataPath is writable on mobile devices; on other platforms the files sit
            // under the data folder.
            favorite_file_path = Application.persistentDataPath + "/FavoriteData.json";
            obtain_file_path = Application.persistentDataPath + "/ObtainData.json";
            level_file_path = Application.persistentDataPath + "/LevelData.json";
        }
        else
        {
            favorite_file_path = Application.dataPath + "/FavoriteData.json";
            obtain_file_path = Application.dataPath + "/ObtainData.json";
            level_file_path = Application.dataPath + "/LevelData.json";
        }

        favorite_lmt = 15;
        list_favorite_data = new List<string>();


        //取得済みデータ
        list_obtain_data = new List<Hashtable>();

        //写真データ
        list_level_data = new List<bool>();
        level_all_cleared_flg = false;
        // Total photo count across all levels: (1 + 1) * 10 = 20 with the values set here.
        photo_all_lmt = (level_lmt + 1) * photo_lmt;

        update_obtain_flg = false;
        update_level_flg = false;
        update_favolite_flg = false;

        fadein_spd_def = 0.9f;
        fadeout_spd_def = 1.1f;
        fadein_spd = fadein_spd_def;
        fadeout_spd = fadeout_spd_def;

        fade_out_in_flg = false;
        fade_out_in_color = "";

        visible_favorite_flg = false;
        card_select_flg = false;
        loading_scene = "";

        // Every scene opens with a fade-in from black.
        FadeColor = "black";
        FadeInFlg = true;
        now_album_level = 0;
        card_back_pos_flg = false;
        remaining_time_ext = 1.0f;
    }
    public void InitSelectLeftCnt()
    {
        // Two fewer selections per level: level 0 gets 30 and level 1 gets 28. A level outside
        // cases 0 to 9 keeps the previous time limit.
        select_left_max = 30 - (level_cnt * 2);
        switch (level_cnt)
        {
            case 0:
            case 1:
                remaining_time_max = 50.0f;
                break;

            case 2:
            case 3:
            case 4:
                remaining_time_max = 50.0f;
                break;

            case 5:
            case 6:
                remaining_time_max = 30.0f;
                break;

            case 7:
            case 8:
                remaining_time_max = 20.0f;
                break;

            case 9:
                remaining_time_max = 10.0f;
                break;

        }
        // Easy mode overrides both limits with 99 selections and 999 seconds; a missing key reads
        // as 0, which means normal mode.
        if (PlayerPrefs.GetInt("easy_mode") == 1)
        {
            select_left_max = 99;
            remaining_time_max = 999.0f;
        }
        select_left_cnt = select_left_max;
        remaining_time_sec = remaining_time_max;
    }

    // Update is called once per frame
    void Update()
    {
    }

    //シーンを使いまわすとDontDestroyOnLoad使うのがなんか面倒になるので重複させる
    public void RequestSe(string _n)
    {
        se_object.RequestSe(_n);
    }
    /// <summary>
    /// Only records the target scene and asks for a black fade-out; the scene itself is not loaded
    /// in this class.
    /// </summary>
    public void RequestLoadScene(string _scene)
    {
        LoadingScene = _scene;
        FadeColor = "black";
        FadeOutFlg = true;
    }

    public void InitObtainData()
    {
        obtain_data_object.InitObtainData();
    }
    public void LoadObtainData()
    {
        obtain_data_object.LoadObtainData();
    }
    //取得済みデータ
    //写真の新規取得判定用。呼び出し後にUpdateオブジェクトデータを呼ぶので、このスクリプトを修正する必要なし。
    public bool UpdateListObtainData(string _id)
    {
        // -1 means no entry with this id has been found yet.
        int _cnt = -1;
        Hashtable _h;
        bool _flg = false;

        //写真の認識コードで、配列の該当番号(_cnt)を取得する
        for (int i = 0; i < list_obtain_data.Count; i++)
        {
            _h = list_obtain_data[i];
            // Each entry is expected to hold a string under "id" and a bool under "flg"; a missing
            // "flg" would make the cast fail.
            if ((string)_h["id"] == _id)
            {
                _cnt = i;
                break;
            }
        }
        // An id that matches no entry marks nothing and does not count as a new find.
        if (_cnt < 0)
        {
            return _flg;
        }
        _h = list_obtain_data[_cnt];
        //取得済みかどうか
        if (!(bool)_h["flg"])
        {
            //取得していない場合：取得済み判定に変更する
            update_obtain_flg = true;
            _h["flg"] = true;
            list_obtain_data[_cnt] = _h;
            _flg = true;
        }
        return _flg;

    }
    public void UpdateObtainData()
    {
        if (!update_obtain_flg) { return; }
        //写真の状態ファイルを更新する
        obtain_data_object.UpdateObtainData();
        update_obtain_flg = false;
    }

    public void InitLevelData()
    {
        level_data_object.InitLevelData();
    }
    public void LoadLevelData()
    {
        level_data_object.LoadLevelData();
    }

    //情報データから、特定のレベルを獲得しているかどうか
    //写真プレハブの生成で使用されている関数
    public void UpdateListLevelData()
    {
        // Indexes by the current level, so the list must hold at least level_cnt + 1 entries
        // before this is called.
        if (list_level_data[level_cnt] == false)
        {
            //獲得フラグをオン
            update_level_flg = true;
            list_level_data[level_cnt] = true;
        }
    }

    //写真プレハブの生成のあとに更新する
    public void UpdateLevelData()
    {
        // Skips the file write when nothing changed since the last save.
        if (!update_level_flg) { return; }
        //レベルの状態ファイルを更新する
        level_data_object.UpdateLevelData();
        update_level_flg = false;
    }


    //しゃしん図鑑シーンのアイコンの更新の前に呼び出し
    public void CheckListLevelData()
    {
        // Starts at true, so an empty level list counts as all cleared.
        bool _flg = true;

        //全レベルクリアの条件判定
        for (int i = 0; i < list_level_data.Count; i++)
        {
            if (list_level_data[i] == false)
            {
                _flg = false;
                break;
            }
        }
        level_all_cleared_flg = _flg;
    }

    public void InitFavoriteData()
    {
        favorite_data_object.InitFavoriteData();
    }
    public void LoadFavoriteData()
    {
        //ファイルをロードして、データを反映する
        favorite_data_object.LoadFavoriteData();
    }
    //アルバムシーンのアイコンタップ時の処理
    public void UpdateListFavoriteData(string _id)
    {
        //空白行に追加する
        for (int i = 0; i < favorite_lmt; i++)
        {
            if (list_favorite_data[i] == "")
            {
                list_favorite_data[i] = _id;
                update_favolite_flg = true;
                break;
            }
        }
    }
    /// <summary>
    /// Writes through the favorite data object only when a change is pending, then clears the flag.
    /// </summary>
    public void UpdateFavoriteData()
    {
        if (!update_favolite_flg) { return; }
        //お気に入りデータも記録する
        favorite_data_object.UpdateFavoriteData();
        update_favolite_flg = false;
    }
    public int CountListFavoriteData()
    {
        int _cnt = 0;

        //空白に到達した時点で処理終了
        for (int i = 0; i < favorite_lmt; i++)
        {
            if (list_favorite_data[i] == "")
            {
                break;
            }
            _cnt++;
        }
        return _cnt;
    }

    //お気に入りから写真を削除する処理
    //数が減り過ぎているかどうか判定する処理
    //空白になったリストを1つ加える
    public bool CheckListFavoriteData(string _id)
    {
        // Remove drops only the first matching entry. Appending an empty string restores the list
        // to its fixed length, and the change is saved at once. An id that is not in a full list
        // leaves the count unchanged, so the result is false.
        bool _flg = false;
        list_favorite_data.Remove(_id);
        if (list_favorite_data.Count < favorite_lmt)
        {
            _flg = true;
            list_favorite_data.Add("");
            update_favolite_flg = true;
            UpdateFavoriteData();
        }
        return _flg;


    }

    public void SwapListFavoriteData(int _num)
    {
        //五回目を押すと、4回目と入れ替わる

        int _num2 = _num - 1;
        string _s1 = list_favorite_data[_num];
        string _s2 = list_favorite_data[_num2];

        list_favorite_data[_num] = _s2;
        list_favorite_data[_num2] = _s1;

        update_favolite_flg = true;
        UpdateFavoriteData();

    }

    //アルバムシーンのアイコンタップ時の処理
    public bool HasListFavoriteData(string _id)
    {
        // List.Contains compares strings by value.
        return list_favorite_data.Contains(_id);
    }



    //レベルの数値が上限を超えたら0に戻す
    public int LevelCnt
    {
        get => level_cnt;
        // Wraps around within 0 to level_lmt: with a limit of 1, setting 2 gives 0 and setting -1
        // gives 1.
        set
        {
            level_cnt = value;
            if (level_cnt > level_lmt)
            {
                level_cnt = 0;
            }
            if (level_cnt < 0)
            {
                level_cnt = level_lmt;
            }
        }
    }

    public int PhotoLmt  => photo_lmt;

    public bool CardBackPosFlg { get => card_back_pos_flg; set => card_back_pos_flg = value; }

    public bool CardSelectFlg { get => card_select_flg; set => card_select_flg = value; }

    public bool VisibleFavoriteFlg { get => visible_favorite_flg; set => visible_favorite_flg = value; }

    public int NowAlbumLevel { get => now_album_level; set => now_album_level = value; }

    public bool LevelAllClearedFlg { get => level_all_cleared_flg; set => level_all_cleared_flg = value; }

    public bool UpdateObtainFlg { get => update_obtain_flg; set => update_obtain_flg = value; }
    public bool UpdateLevelFlg { get => update_level_flg; set => update_level_flg = value; }
    public int PhotoAllLmt { get => photo_all_lmt; }
    public List<string> ListFavoriteData { get => list_favorite_data; set => list_favorite_data = value; }
    public List<Hashtable> ListObtainData { get => list_obtain_data; set => list_obtain_data = value; }
    public List<bool> ListLevelData { get => list_level_data; set => list_level_data = value; }

    public string FavoriteFilePath { get => favorite_file_path; }
    public string ObtainFilePath { get => obtain_file_path; }
    public string LevelFilePath { get => level_file_path; }

    public int FavoriteLmt { get => favorite_lmt;}
    public int LevelLmt { get => level_lmt; }
    public int ObtainCnt { get => obtain_cnt; set => obtain_cnt = value; }
    public int ObtainLmt { get => obtain_lmt; set => obtain_lmt = value; }
    public int SelectLeftMax { get => select_left_max; }

    public int SelectLeftCnt { get => select_left_cnt; set => select_left_cnt = value; }
    public float RemainingTimeSec
    {
        get => remaining_time_sec;
        // Clamps to 0 to the current level's maximum: with a maximum of 50, setting 55 gives 50
        // and setting -0.3 gives 0.
        set
        {
            remaining_time_sec = value;
            if (remaining_time_sec < 0.0f)
            {
                remaining_time_sec = 0.0f;
            }
            if (remaining_time_sec > remaining_time_max)
            {
                remaining_time_sec = remaining_time_max;
            }
        }
    }
    public float RemainingTimeMax { get => remaining_time_max; }
    public float RemainingTimeExt { get => remaining_time_ext; }

    public bool InitGameFlg { get => init_game_flg; set => init_game_flg = value; }
    public bool RetryGameFlg { get => retry_game_flg; set => retry_game_flg = value; }
    public bool NextGameFlg { get => next_game_flg; set => next_game_flg = value; }

    //////////////フェードイン
    public bool FadeInFlg
    {
        get => fadein_flg;
        set => fadein_flg = value;
    }
    public bool FadeOutFlg
    {
        get => fadeout_flg;
        set => fadeout_flg = value;
    }
    public string FadeColor
    {
        get => fade_color;
        set => fade_color = value;
    }
    public bool FadeFlashFlg
    {
        get => fade_flash_flg;
        set => fade_flash_flg = value;
    }
    public float FadeInSpd
    {
        get => fadein_spd;
        set => fadein_spd = value;
    }
    public float FadeOutSpd
    {
        get => fadeout_spd;
        set => fadeout_spd = value;
    }

    public bool FadeOutInFlg
    {
        get => fade_out_in_flg;
        set => fade_out_in_flg = value;
    }
    public string FadeOutInColor
    {
        get => fade_out_in_color;
        set => fade_out_in_color = value;
    }

    public string LoadingScene { get => loading_scene; set => loading_scene = value; }
}
