/*
 * Persists per-level cleared flags as JSON in the file named by PrmObject.LevelFilePath, with
 * LevelData wrapping an array of LevelParam for JsonUtility. Start writes an all-uncleared file
 * when none exists; UpdateLevelData saves PrmObject.ListLevelData, and LoadLevelData reads it
 * back. The path is set in Start, which must run before the other methods.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class LevelData
{
    public LevelParam[] level_data;
}

[System.Serializable]
public class LevelParam
{
    public bool cleared;
}

public class LevelDataObject : MonoBehaviour
{
    private PrmObject prm_object;
    private UtilObject util_object;

    private string file_path;

    // Start is called before the first frame update
    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();

        file_path = prm_object.LevelFilePath;
        if(File.Exists(file_path))
        {
            return;
        }

        InitLevelData();
    }

    public void InitLevelData()
    {
        LevelData level_data = new LevelData();
        // Levels are indexed 0 through LevelLmt inclusive, so a LevelLmt of 3 gives four entries,
        // all false.
        level_data.level_data = new LevelParam[prm_object.LevelLmt + 1];

        for(int i = 0;i <= prm_object.LevelLmt;i++)
        {
            level_data.level_data[i] = new LevelParam();
            level_data.level_data[i].cleared = false;
        }

        SaveObtainData(level_data);
    }

    /// <summary>
    /// ListLevelData must hold at least LevelLmt + 1 flags; any beyond that are not saved.
    /// </summary>
    public void UpdateLevelData()
    {
        LevelData level_data = new LevelData();
        level_data.level_data = new LevelParam[prm_object.LevelLmt + 1];

        for(int i = 0;i <= prm_object.LevelLmt;i++)
        {
            level_data.level_data[i] = new LevelParam();
            level_data.level_data[i].cleared = prm_object.ListLevelData[i];
        }

        SaveObtainData(level_data);
    }

    /// <summary>
    /// Overwrites the level file with the pretty-printed JSON on every save.
    /// </summary>
    public void SaveObtainData(LevelData _data)
    {
        string json_data = JsonUtility.ToJson(_data, true);
        StreamWriter sw = new StreamWriter(file_path);
        sw.Write(json_data);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// Leaves ListLevelData unchanged when the file is missing; otherwise it is replaced with one
    /// flag per saved entry, so the list length follows the file rather than LevelLmt.
    /// </summary>
    public void LoadLevelData()
    {
        if(!File.Exists(file_path))
        {
            Debug.Log("NO LevelData");
            return;
        }
        Debug.Log("Load Level");
        string json_data = File.ReadAllText(file_path);
        LevelData level_data = JsonUtility.FromJson<LevelData>(json_data);

        List<bool> tmp_list = new List<bool>();

        for(int i = 0;i < level_data.level_data.Length;i++)
        {
            tmp_list.Add(level_data.level_data[i].cleared);
        }

        prm_object.ListLevelData = tmp_list;
    }
}
