/*
 * Draws full-screen colour fades. Other code sets flags and parameters on the shared PrmObject,
 * and Update polls them every frame, creating a coloured image on demand and stepping its alpha. A
 * fade-in makes the image vanish and destroys it; a fade-out makes it opaque and can then chain
 * into a fade-in of another colour or begin loading a scene. Both directions work on the single
 * fade_image field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FadeController : MonoBehaviour
{
    private PrmObject prm_object;
    private UtilObject util_object;

    public GameObject BlackImage;
    public GameObject WhiteImage;
    public GameObject RedImage;
    public GameObject PinkImage;
    public GameObject LoadingImage;

    private GameObject fade_image;
    private Color fade_color;
    private GameObject loading_image;
    private string loading_scene;

    // Start is called before the first frame update
    void Start()
    {
        prm_object = GameObject.Find("PrmObject").GetComponent<PrmObject>();
        util_object = GameObject.Find("UtilObject").GetComponent<UtilObject>();
    }

    // Update is called once per frame
    void Update()
    {
        RequestFadeIn();
        RequestFadeOut();
    }

    public void RequestFade()
    {
        // Picks the prefab by PrmObject.FadeColor and parents it here with worldPositionStays
        // false, so it keeps the prefab's local layout.
        fade_image = RequestImageColor();
        fade_image.transform.SetParent(this.transform,false);
    }

    public GameObject RequestImageColor()
    {
        GameObject image;

        // Any other FadeColor yields a bare GameObject that has no Image.
        switch(prm_object.FadeColor)
        {
            case "black":
                image = Instantiate(BlackImage, Vector3.zero, Quaternion.identity);
                break;
            case "white":
                image = Instantiate(WhiteImage, Vector3.zero, Quaternion.identity);
                break;
            case "red":
                image = Instantiate(RedImage, Vector3.zero, Quaternion.identity);
                break;
            case "pink":
                image = Instantiate(PinkImage, Vector3.zero, Quaternion.identity);
                break;
            default:
                image = new GameObject();
                break;
        }

        return image;
    }

    //-------------------------------------------------FADE IN
    public void RequestFadeIn()
    {
        if(prm_object.FadeInFlg == false)
        {
            return;
        }
        if(fade_image == null)
        {
            RequestFade();
        }
        fade_color = fade_image.GetComponent<Image>().color;

        // Alpha is multiplied by the speed each frame, so a speed below 1 shrinks it
        // geometrically: from 1 with speed 0.8 it is 0.107 after ten frames and 0.086 after
        // eleven, which ends the fade. A flash scales the speed by 0.9, so the decay is faster.
        float fade_in_spd = prm_object.FadeInSpd;
        if(prm_object.FadeFlashFlg == true)
        {
            fade_in_spd = prm_object.FadeInSpd * 0.9f;
        }

        float fade_color_a = fade_color.a * fade_in_spd;

        fade_image.GetComponent<Image>().color = new Color(fade_color.r,fade_color.g,fade_color.b,fade_color_a);

        // Below 0.1 the fade stops and the image is removed outright rather than stepped down to
        // zero.
        if(fade_color_a < 0.1f)
        {
            prm_object.FadeInFlg = false;
            prm_object.FadeFlashFlg = false;
            DestroyFadeImage();
        }
    }

    //-------------------------------------------------FADE OUT
    public void RequestFadeOut()
    {
        if(prm_object.FadeOutFlg == false)
        {
            return;
        }
        if(fade_image == null)
        {
            RequestFade();
        }
        fade_color = fade_image.GetComponent<Image>().color;

        // Alpha grows only when FadeOutSpd exceeds 1, and a flash doubles it. With speed 1.5 from
        // 0.1 the alpha goes 0.15, 0.225, 0.34, 0.51, 0.76, 1.14, which passes 0.9 and is set to 1
        // on the sixth frame.
        float fade_out_spd = prm_object.FadeOutSpd;
        if(prm_object.FadeFlashFlg == true)
        {
            fade_out_spd = prm_object.FadeOutSpd * 2f;
        }
        float fade_color_a = fade_color.a * fade_out_spd;

        // A fade-out that starts on a fully opaque image starts again from 0.1; after that, a step
        // that passes 0.9 (1 or more included) counts as done.
        if(fade_color.a >= 1)
        {
            fade_color_a = 0.1f;
        }

        if(fade_color_a > 0.9f)
        {
            prm_object.FadeOutFlg = false;
            prm_object.FadeFlashFlg = false;
            fade_color_a = 1f;
            // For a chained fade, InvokeFadeOutIn runs 1.1 s later, so the screen stays fully
            // covered in between.
            if(prm_object.FadeOutInFlg == true)
            {
                Invoke("InvokeFadeOutIn",1.1f);
            }
            // A LoadingScene name that is set means this fade-out covers a scene change.
            if(prm_object.LoadingScene != "")
            {
                RequestLoadScene();
            }
        }

        fade_image.GetComponent<Image>().color = new Color(fade_color.r,fade_color.g,fade_color.b,fade_color_a);
    }

    /// <summary>
    /// Called by name through Invoke. It raises FadeInFlg so the next Update fades in the new
    /// colour, and it clears the chain request so the chain runs once.
    /// </summary>
    private void InvokeFadeOutIn()
    {
        prm_object.FadeInFlg = true;
        prm_object.FadeColor = prm_object.FadeOutInColor;
        // The fade-out's image is replaced by one of the new colour.
        DestroyFadeImage();
        RequestFade();
        prm_object.FadeOutInFlg = false;
        prm_object.FadeOutInColor = "";
    }

    private void DestroyFadeImage()
    {
        Destroy(fade_image);
        fade_image = null;
    }

    //-------------------------------------------------LOADING
    private void RequestLoadScene()
    {
        // The loading image goes over the fade, and the scene named by PrmObject.LoadingScene is
        // loaded 0.1 s later.
        loading_image = Instantiate(LoadingImage, Vector3.zero, Quaternion.identity);
        loading_image.transform.SetParent(this.transform,false);
        Invoke("InvokeLoadingScene",0.1f);
    }

    private void InvokeLoadingScene()
    {
        SceneManager.LoadScene(prm_object.LoadingScene);
    }
}
