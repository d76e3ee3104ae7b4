/*
 * Shared helpers for the UI controllers: fixed stage size and scale values, random number
 * wrappers, image size reads, an in-place list shuffle, and immediate, delayed or quit requests to
 * the application. The size fields are set in Start, so a caller that reads StageW before this
 * component's Start has run gets 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UtilObject : MonoBehaviour
{
    float scale_size;
    int stage_w;
    int stage_h;
    string invoke_scene;
    void Start()
    {
        scale_size = 30.0f;
        stage_w = 960;
        stage_h = 960;
    }

    public float ScaleSize{
        get{
            return scale_size;
        }
    }

    public int StageW{
        get{
            return stage_w;
        }
    }

    public int StageH{
        get{
            return stage_h;
        }
    }

    /// <summary>
    /// Adds 1 to the end because the integer Random.Range excludes its maximum, so RandomInt(1, 6)
    /// returns 1 to 6 inclusive.
    /// </summary>
    public int RandomInt(int _s, int _e){
         return Random.Range(_s, _e+1); 
    }

    /// <summary>
    /// The float overload of Random.Range can return either end.
    /// </summary>
    public float RandomFloat(float _s, float _e){
         return Random.Range(_s, _e); 
    }

    /// <summary>
    /// sizeDelta equals the drawn size only when the anchors are not stretched.
    /// </summary>
    public float ImageWidth(Image _image){
        return _image.GetComponent<RectTransform>().sizeDelta.x;
    }
    public float ImageHeight(Image _image){
        return _image.GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// Fisher–Yates shuffle from the last index down, swapping each item with a random index at or
    /// below it. The passed list itself is changed and returned, and lists of zero or one item are
    /// left unchanged.
    /// </summary>
    public List<string> ShuffleList(List<string> _list){
        int ran = 0;
        for (int i = _list.Count - 1; i > 0; i--) {
            ran = Random.Range(0, i + 1);
            string temp = _list[i];
            _list[i] = _list[ran];
            _list[ran] = temp;
        }
        return _list;
    }

    public void RequestLoadScene(string _scene){
        SceneManager.LoadScene(_scene);
    }

    public void InvokeLoadScene(string _scene){
        // Invoke calls only a method without parameters, so the scene is kept until then.
        invoke_scene = _scene;
        // If this is called twice within a second, both scheduled calls load the scene stored
        // last.
        Invoke("InvokeRequestLoadScene", 1.0f);
    }

    void InvokeRequestLoadScene(){
        RequestLoadScene(invoke_scene);
    }

    public void RequestQuit(){
        Application.Quit();
    }

}
