/*
 * Shows a captured photo and records the capture. CreateObtainPhoto picks a prefab from a
 * level-and-number table built in Start, spawns it at a tenth of its size, and updates the
 * counters, time and saved progress in PrmObject. On a first capture it also adds a banner,
 * particles, a white flash and a different sound. Every Update then grows the shown photo toward
 * its prefab scale. DestroyObtainPhoto removes the photo and banner and, once the capture count
 * reaches the limit, flags the next game and shows the cleared message. ObtainData and ObtainParam
 * are the JSON shapes used to save capture progress.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Tracks the shown photo through the single obtain_photo field; zooming and destroying both do
/// nothing while that field is null.
/// </summary>
public class ObtainController : MonoBehaviour
{

  /// <summary>
  /// Prefabs for a 10 by 10 grid; the first index matches PrmObject.LevelCnt and the second the
  /// photo number, and InitPhotoHashtable copies them into list_photo under keys "0_0" to "9_9", so
  /// an unassigned field gives a null table entry.
  /// </summary>
  public GameObject Photo_0_0;
  public GameObject Photo_0_1;
  public GameObject Photo_0_2;
  public GameObject Photo_0_3;
  public GameObject Photo_0_4;
  public GameObject Photo_0_5;
  public GameObject Photo_0_6;
  public GameObject Photo_0_7;
  public GameObject Photo_0_8;
  public GameObject Photo_0_9;
  public GameObject Photo_1_0;
  public GameObject Photo_1_1;
  public GameObject Photo_1_2;
  public GameObject Photo_1_3;
  public GameObject Photo_1_4;
  public GameObject Photo_1_5;
  public GameObject Photo_1_6;
  public GameObject Photo_1_7;
  public GameObject Photo_1_8;
  public GameObject Photo_1_9;
  public GameObject Photo_2_0;
  public GameObject Photo_2_1;
  public GameObject Photo_2_2;
  public GameObject Photo_2_3;
  public GameObject Photo_2_4;
  public GameObject Photo_2_5;
  public GameObject Photo_2_6;
  public GameObject Photo_2_7;
  public GameObject Photo_2_8;
  public GameObject Photo_2_9;
  public GameObject Photo_3_0;
  public GameObject Photo_3_1;
  public GameObject Photo_3_2;
  public GameObject Photo_3_3;
  public GameObject Photo_3_4;
  public GameObject Photo_3_5;
  public GameObject Photo_3_6;
  public GameObject Photo_3_7;
  public GameObject Photo_3_8;
  public GameObject Photo_3_9;
  public GameObject Photo_4_0;
  public GameObject Photo_4_1;
  public GameObject Photo_4_2;
  public GameObject Photo_4_3;
  public GameObject Photo_4_4;
  public GameObject Photo_4_5;
  public GameObject Photo_4_6;
  public GameObject Photo_4_7;
  public GameObject Photo_4_8;
  public GameObject Photo_4_9;
  public GameObject Photo_5_0;
  public GameObject Photo_5_1;
  public GameObject Photo_5_2;
  public GameObject Photo_5_3;
  public GameObject Photo_5_4;
  public GameObject Photo_5_5;
  public GameObject Photo_5_6;
  public GameObject Photo_5_7;
  public GameObject Photo_5_8;
  public GameObject Photo_5_9;
  public GameObject Photo_6_0;
  public GameObject Photo_6_1;
  public GameObject Photo_6_2;
  public GameObject Photo_6_3;
  public GameObject Photo_6_4;
  public GameObject Photo_6_5;
  public GameObject Photo_6_6;
  public GameObject Photo_6_7;
  public GameObject Photo_6_8;
  public GameObject Photo_6_9;
  public GameObject Photo_7_0;
  public GameObject Photo_7_1;
  public GameObject Photo_7_2;
  public GameObject Photo_7_3;
  public GameObject Photo_7_4;
  public GameObject Photo_7_5;
  public GameObject Photo_7_6;
  public GameObject Photo_7_7;
  public GameObject Photo_7_8;
  public GameObject Photo_7_9;
  public GameObject Photo_8_0;
  public GameObject Photo_8_1;
  public GameObject Photo_8_2;
  public GameObject Photo_8_3;
  public GameObject Photo_8_4;
  public GameObject Photo_8_5;
  public GameObject Photo_8_6;
  public GameObject Photo_8_7;
  public GameObject Photo_8_8;
  public GameObject Photo_8_9;
  public GameObject Photo_9_0;
  public GameObject Photo_9_1;
  public GameObject Photo_9_2;
  public GameObject Photo_9_3;
  public GameObject Photo_9_4;
  public GameObject Photo_9_5;
  public GameObject Photo_9_6;
  public GameObject Photo_9_7;
  public GameObject Photo_9_8;
  public GameObject Photo_9_9;
  /// <summary>
  /// Banner prefab, spawned only on a first capture.
  /// </summary>
  public GameObject PhotoGet;

  /// <summary>
  /// Instance being shown; set by CreateObtainPhoto and cleared by DestroyObtainPhoto, and it gates
  /// both zooming and destroying.
  /// </summary>
  GameObject obtain_photo;
  /// <summary>
  /// Banner instance; it is destroyed only through DestroyObtainPhoto, and only when a photo is
  /// also being shown.
  /// </summary>
  GameObject photo_get;
  PrmObject prm_object;
  UtilObject util_object;
  int obtain_num;
  Vector3 default_pos;
  /// <summary>
  /// Local scale of the instance captured right after spawning; it is the target the zoom moves
  /// toward.
  /// </summary>
  Vector3 default_scale;
  /// <summary>
  /// Fraction of the remaining gap closed on each Update, so 0.3 means 30 percent per frame.
  /// </summary>
  float zoom_spd;
  /// <summary>
  /// Maps "level_number" strings to photo prefabs; it is filled in Start, so CreateObtainPhoto
  /// called before Start would find it null.
  /// </summary>
  Hashtable list_photo;
  UiController ui_controller;

  ParticleSystem particle_splash;

  // Use this for initialization
  void Start()
  {
    // Scene objects are looked up by exact name; if one is absent, Find returns null and the
    // GetComponent call on it throws, so these objects must exist when Start runs.
    prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
    util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();
    ui_controller = GameObject.Find("UiCanvas").GetComponent<UiController>();
    particle_splash = GameObject.Find("ParticleSplash").GetComponent<ParticleSystem>();
    zoom_spd=0.3f;
    InitPhotoHashtable();
  }

  // Update is called once per frame
  void Update()
  {
    ZoomObtainPhoto();
  }

  //--------------------
  // ZoomObtainPhoto
  //--------------------
  void ZoomObtainPhoto()
  {
    // Nothing to zoom between DestroyObtainPhoto and the next CreateObtainPhoto.
    if (obtain_photo == null)
    {
      return;
    }
    float scale_x=obtain_photo.transform.localScale.x;
    float obtain_scale=default_scale.x;
    // Exponential easing: with a target of 1 and a start of 0.1, successive frames give 0.37,
    // 0.559, 0.691 and so on, nearing 1 without landing exactly on it.
    scale_x=scale_x+ ((obtain_scale-scale_x)*zoom_spd);
    // Y takes the x value, so the photo ends with x and y both at the prefab's x scale, while z
    // stays at the prefab's z.
    obtain_photo.transform.localScale = new Vector3(scale_x,scale_x,default_scale.z);
  }

  //--------------------
  // DestroyObtainPhoto
  //--------------------
  public void DestroyObtainPhoto()
  {
    // Returning here also leaves any banner in place, so the banner is cleared only together with
    // a photo.
    if (obtain_photo == null)
    {
      return;
    }
    Destroy(obtain_photo);
    obtain_photo=null;
    if (photo_get != null)
    {
      Destroy(photo_get);
      photo_get=null;
    }
    // The limit is checked on each dismissal rather than at capture, so the cleared message waits
    // until the last photo is closed.
    if (prm_object.ObtainCnt >= prm_object.ObtainLmt)
    {
      prm_object.NextGameFlg=true;
      ui_controller.CreateMsgCleared();
    }
  }

  //--------------------
  // CreateObtainPhoto
  //--------------------
  public void CreateObtainPhoto(string _id)
  {
    // Only the second underscore-separated part is used: an id of "a_3" with LevelCnt 2 gives
    // obtain_num 3 and key "2_3". An id without an underscore, or with a non-numeric second part,
    // makes the index or int.Parse throw.
    string[] work=_id.Split("_");
    obtain_num=int.Parse(work[1]);
    string _key=prm_object.LevelCnt+"_"+obtain_num;
    // A key with no entry, such as a photo number above 9, or an unassigned prefab field yields
    // null from the table, which Instantiate rejects.
    obtain_photo = Instantiate((GameObject)list_photo[_key],Vector3.zero,Quaternion.identity);
    // Passing false keeps the instance's local values under this object, so the default_scale read
    // just below is the prefab's own scale.
    obtain_photo.transform.SetParent(this.transform,false);
    default_pos=obtain_photo.transform.localPosition;
    default_scale=obtain_photo.transform.localScale;
    // Starts at 10 percent on x and y so the per-frame zoom visibly grows the photo.
    obtain_photo.transform.localScale = new Vector3(default_scale.x*0.1f,default_scale.y*0.1f,default_scale.z);
    // Every capture, repeated or first, counts toward ObtainLmt and extends remaining time by
    // RemainingTimeExt.
    prm_object.ObtainCnt++;
    prm_object.RemainingTimeSec+=prm_object.RemainingTimeExt;
    // The result of UpdateListObtainData picks the branch: true gets the banner, particles, white
    // flash and "photo_get" sound, false only the "photo_success" sound.
    if (prm_object.UpdateListObtainData(_key))
    {
      Debug.Log("GET!!!");
      particle_splash.Play();
      photo_get = Instantiate(PhotoGet,Vector3.zero,Quaternion.identity);
      photo_get.transform.SetParent(this.transform,false);
      Vector3 work_pos=photo_get.transform.localPosition;
      // Moves the banner 300 units down from the local position it had after parenting.
      photo_get.transform.localPosition=new Vector3(work_pos.x, work_pos.y-300, work_pos.z);
      // The flash is not run here; its colour and flags are written to PrmObject.
      prm_object.FadeColor = "white";
      prm_object.FadeFlashFlg=true;
      prm_object.FadeInFlg=true;
      prm_object.RequestSe("photo_get");
    }
    else
    {
      prm_object.RequestSe("photo_success");
    }
    // Called after UpdateListObtainData, so any change that call made in PrmObject is already in
    // place.
    prm_object.UpdateObtainData();
  }

  //--------------------
  // InitPhotoHashtable
  //--------------------
  void InitPhotoHashtable()
  {
    // Rebuilt from the inspector fields; the keys must match the "LevelCnt_number" format built in
    // CreateObtainPhoto.
    list_photo = new Hashtable();
    list_photo["0_0"]=Photo_0_0;
    list_photo["0_1"]=Photo_0_1;
    list_photo["0_2"]=Photo_0_2;
    list_photo["0_3"]=Photo_0_3;
    list_photo["0_4"]=Photo_0_4;
    list_photo["0_5"]=Photo_0_5;
    list_photo["0_6"]=Photo_0_6;
    list_photo["0_7"]=Photo_0_7;
    list_photo["0_8"]=Photo_0_8;
    list_photo["0_9"]=Photo_0_9;
    list_photo["1_0"]=Photo_1_0;
    list_photo["1_1"]=Photo_1_1;
    list_photo["1_2"]=Photo_1_2;
    list_photo["1_3"]=Photo_1_3;
    list_photo["1_4"]=Photo_1_4;
    list_photo["1_5"]=Photo_1_5;
    list_photo["1_6"]=Photo_1_6;
    list_photo["1_7"]=Photo_1_7;
    list_photo["1_8"]=Photo_1_8;
    list_photo["1_9"]=Photo_1_9;
    list_photo["2_0"]=Photo_2_0;
    list_photo["2_1"]=Photo_2_1;
    list_photo["2_2"]=Photo_2_2;
    list_photo["2_3"]=Photo_2_3;
    list_photo["2_4"]=Photo_2_4;
    list_photo["2_5"]=Photo_2_5;
    list_photo["2_6"]=Photo_2_6;
    list_photo["2_7"]=Photo_2_7;
    list_photo["2_8"]=Photo_2_8;
    list_photo["2_9"]=Photo_2_9;
    list_photo["3_0"]=Photo_3_0;
    list_photo["3_1"]=Photo_3_1;
    list_photo["3_2"]=Photo_3_2;
    list_photo["3_3"]=Photo_3_3;
    list_photo["3_4"]=Photo_3_4;
    list_photo["3_5"]=Photo_3_5;
    list_photo["3_6"]=Photo_3_6;
    list_photo["3_7"]=Photo_3_7;
    list_photo["3_8"]=Photo_3_8;
    list_photo["3_9"]=Photo_3_9;
    list_photo["4_0"]=Photo_4_0;
    list_photo["4_1"]=Photo_4_1;
    list_photo["4_2"]=Photo_4_2;
    list_photo["4_3"]=Photo_4_3;
    list_photo["4_4"]=Photo_4_4;
    list_photo["4_5"]=Photo_4_5;
    list_photo["4_6"]=Photo_4_6;
    list_photo["4_7"]=Photo_4_7;
    list_photo["4_8"]=Photo_4_8;
    list_photo["4_9"]=Photo_4_9;
    list_photo["5_0"]=Photo_5_0;
    list_photo["5_1"]=Photo_5_1;
    list_photo["5_2"]=Photo_5_2;
    list_photo["5_3"]=Photo_5_3;
    list_photo["5_4"]=Photo_5_4;
    list_photo["5_5"]=Photo_5_5;
    list_photo["5_6"]=Photo_5_6;
    list_photo["5_7"]=Photo_5_7;
    list_photo["5_8"]=Photo_5_8;
    list_photo["5_9"]=Photo_5_9;
    list_photo["6_0"]=Photo_6_0;
    list_photo["6_1"]=Photo_6_1;
    list_photo["6_2"]=Photo_6_2;
    list_photo["6_3"]=Photo_6_3;
    list_photo["6_4"]=Photo_6_4;
    list_photo["6_5"]=Photo_6_5;
    list_photo["6_6"]=Photo_6_6;
    list_photo["6_7"]=Photo_6_7;
    list_photo["6_8"]=Photo_6_8;
    list_photo["6_9"]=Photo_6_9;
    list_photo["7_0"]=Photo_7_0;
    list_photo["7_1"]=Photo_7_1;
    list_photo["7_2"]=Photo_7_2;
    list_photo["7_3"]=Photo_7_3;
    list_photo["7_4"]=Photo_7_4;
    list_photo["7_5"]=Photo_7_5;
    list_photo["7_6"]=Photo_7_6;
    list_photo["7_7"]=Photo_7_7;
    list_photo["7_8"]=Photo_7_8;
    list_photo["7_9"]=Photo_7_9;
    list_photo["8_0"]=Photo_8_0;
    list_photo["8_1"]=Photo_8_1;
    list_photo["8_2"]=Photo_8_2;
    list_photo["8_3"]=Photo_8_3;
    list_photo["8_4"]=Photo_8_4;
    list_photo["8_5"]=Photo_8_5;
    list_photo["8_6"]=Photo_8_6;
    list_photo["8_7"]=Photo_8_7;
    list_photo["8_8"]=Photo_8_8;
    list_photo["8_9"]=Photo_8_9;
    list_photo["9_0"]=Photo_9_0;
    list_photo["9_1"]=Photo_9_1;
    list_photo["9_2"]=Photo_9_2;
    list_photo["9_3"]=Photo_9_3;
    list_photo["9_4"]=Photo_9_4;
    list_photo["9_5"]=Photo_9_5;
    list_photo["9_6"]=Photo_9_6;
    list_photo["9_7"]=Photo_9_7;
    list_photo["9_8"]=Photo_9_8;
    list_photo["9_9"]=Photo_9_9;
  }
}

//--------------------
// ObtainData
//--------------------
[System.Serializable]
public class ObtainData
{
  /// <summary>
  /// Wrapper object so that JsonUtility, which needs an object at the top level, can write and read
  /// the array.
  /// </summary>
  public ObtainParam[] obtain_data;
}

//--------------------
// ObtainParam
//--------------------
[System.Serializable]
public class ObtainParam
{
  /// <summary>
  /// One entry per photo; id repeats lv and num as "lv_num", and flg starts false in a fresh file.
  /// </summary>
  public int lv;
  public int num;
  public string id;
  public bool flg;
}
