/*
 * Keeps photo capture progress in a JSON file at PrmObject.ObtainFilePath, converting between the
 * ObtainParam array on disk and the list of hashtables PrmObject holds as ListObtainData. Start
 * creates an all-false file only if none exists. UpdateObtainData writes the list out, and
 * LoadObtainData reads it back in place of the current list.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ObtainDataObject : MonoBehaviour
{
  PrmObject prm_object;
  UtilObject util_object;
  string file_path;
  
  // Use this for initialization
  void Start()
  {
    // file_path is set only here, so Save and Load need Start to have run first.
    prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
    util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();
    file_path = prm_object.ObtainFilePath;
    if (File.Exists(file_path))
    {
      return;
    }
    InitObtainData();
  }

  //--------------------
  // InitObtainData
  //--------------------
  public void InitObtainData()
  {
    ObtainData _obj=new ObtainData();
    _obj.obtain_data=new ObtainParam[prm_object.PhotoAllLmt];
    for (int lv=0;lv<=prm_object.LevelLmt;lv++)
    {
      for (int num=0;num<prm_object.PhotoLmt;num++)
      {
        // Fixed stride of 10 per level: lv 2, num 3 goes to index 23 with id "2_3". Because lv
        // runs up to LevelLmt inclusive, PhotoAllLmt must be at least LevelLmt*10+PhotoLmt.
        int _cnt=lv*10+num;
        _obj.obtain_data[_cnt]=new ObtainParam();
        _obj.obtain_data[_cnt].lv=lv;
        _obj.obtain_data[_cnt].num=num;
        _obj.obtain_data[_cnt].id=lv+"_"+num;
        _obj.obtain_data[_cnt].flg=false;
      }
    }
    SaveObtainData(_obj);
  }

  //--------------------
  // UpdateObtainData
  //--------------------
  public void UpdateObtainData()
  {
    ObtainData _obj=new ObtainData();
    _obj.obtain_data=new ObtainParam[prm_object.PhotoAllLmt];
    for (int lv=0;lv<=prm_object.LevelLmt;lv++)
    {
      for (int num=0;num<prm_object.PhotoLmt;num++)
      {
        int _cnt=lv*10+num;
        // Reads PrmObject's list at the same lv*10+num index, so the list must be laid out like
        // the file, and the casts below need the stored values to be exactly int, int, string and
        // bool.
        Hashtable _ht =prm_object.ListObtainData[_cnt];
        _obj.obtain_data[_cnt]=new ObtainParam();
        _obj.obtain_data[_cnt].lv=(int)_ht["lv"];
        _obj.obtain_data[_cnt].num=(int)_ht["num"];
        _obj.obtain_data[_cnt].id=(string)_ht["id"];
        _obj.obtain_data[_cnt].flg=(bool)_ht["flg"];
      }
    }
    SaveObtainData(_obj);
  }

  //--------------------
  // SaveObtainData
  //--------------------
  public void SaveObtainData(ObtainData _data)
  {
    string _json=JsonUtility.ToJson(_data,true);
    // A StreamWriter opened on a path replaces any existing file contents.
    StreamWriter _sw = new StreamWriter (file_path);
    _sw.Write(_json);
    _sw.Flush();
    _sw.Close();
  }

  //--------------------
  // LoadObtainData
  //--------------------
  public void LoadObtainData()
  {
    if (!File.Exists(file_path))
    {
      Debug.Log("NO ObtainData");
      return;
    }
    Debug.Log("Load Obtain");
    string _json=File.ReadAllText(file_path);
    ObtainData _obj = JsonUtility.FromJson<ObtainData>(_json);
    List<Hashtable> _list_ht=new List<Hashtable>();
    // Keeps the file's order, so each list index equals the lv*10+num index used when saving.
    for (int idx=0;idx<_obj.obtain_data.Length;idx++)
    {
      Hashtable _ht=new Hashtable();
      _ht["lv"]=_obj.obtain_data[idx].lv;
      _ht["num"]=_obj.obtain_data[idx].num;
      _ht["id"]=_obj.obtain_data[idx].id;
      _ht["flg"]=_obj.obtain_data[idx].flg;
      _list_ht.Add(_ht);
    }
    // Replaces the whole list; when the file is missing, the early return above leaves the current
    // list untouched.
    prm_object.ListObtainData=_list_ht;
  }
}
