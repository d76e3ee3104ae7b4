/*
 * Stores a list of favourite id strings as pretty-printed JSON in the file named by
 * PrmObject.FavoriteFilePath, using JsonUtility with the serialisable FavoriteData and FavoriteId
 * wrappers. Start writes an initial file when none exists; UpdateFavoriteData saves
 * PrmObject.ListFavoriteData, and LoadFavoriteData reads the file back into it. The path is read
 * in Start, so the other methods rely on Start having run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// JsonUtility cannot serialise a bare array at the top level, so the ids sit in an array field of
/// a wrapper class.
/// </summary>
[System.Serializable]
public class FavoriteData
{
    public FavoriteId[] favorite_data;
}

[System.Serializable]
public class FavoriteId
{
    public string id;
}

public class FavoriteDataObject : MonoBehaviour
{
    private PrmObject prm_object;
    private UtilObject util_object;

    private string file_path;

    // Start is called before the first frame update
    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();

        file_path = prm_object.FavoriteFilePath;
        if(File.Exists(file_path))
        {
            return;
        }

        InitFavoriteData();
    }

    /// <summary>
    /// The array has FavoriteLmt slots, and as many of them as ListFavoriteData holds at that
    /// moment get a blank id.
    /// </summary>
    public void InitFavoriteData()
    {
        FavoriteData favorite_data = new FavoriteData();
        favorite_data.favorite_data = new FavoriteId[prm_object.FavoriteLmt];

        for(int i = 0;i < prm_object.ListFavoriteData.Count;i++)
        {
            favorite_data.favorite_data[i] = new FavoriteId();
            favorite_data.favorite_data[i].id = "";
        }

        SaveFavoriteData(favorite_data);
    }

    /// <summary>
    /// Writes one entry per element of ListFavoriteData in list order, so the saved array length
    /// follows the list.
    /// </summary>
    public void UpdateFavoriteData()
    {
        FavoriteData favorite_data = new FavoriteData();
        favorite_data.favorite_data = new FavoriteId[prm_object.ListFavoriteData.Count];

        for(int i = 0;i < prm_object.ListFavoriteData.Count;i++)
        {
            favorite_data.favorite_data[i] = new FavoriteId();
            favorite_data.favorite_data[i].id = prm_object.ListFavoriteData[i];
        }

        SaveFavoriteData(favorite_data);
    }

    /// <summary>
    /// A StreamWriter opened on a path replaces any existing file, so each save rewrites the whole
    /// favourite set.
    /// </summary>
    public void SaveFavoriteData(FavoriteData _data)
    {
        string json_data = JsonUtility.ToJson(_data, true);
        StreamWriter sw = new StreamWriter(file_path);
        sw.Write(json_data);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// With no file, ListFavoriteData is left as it was; otherwise it is replaced by a new list
    /// holding one id per saved entry.
    /// </summary>
    public void LoadFavoriteData()
    {
        if(!File.Exists(file_path))
        {
            Debug.Log("NO FavoriteData");
            return;
        }
        string json_data = File.ReadAllText(file_path);
        FavoriteData favorite_data = JsonUtility.FromJson<FavoriteData>(json_data);

        List<string> tmp_list = new List<string>();

        for(int i = 0;i < favorite_data.favorite_data.Length;i++)
        {
            tmp_list.Add(favorite_data.favorite_data[i].id);
        }

        prm_object.ListFavoriteData = tmp_list;
    }
}
