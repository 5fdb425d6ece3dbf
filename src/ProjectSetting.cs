/*
 * Singleton component with app settings and UI helpers. It shows fading toast messages, switches
 * screen orientation and stores incoming string messages in PlayerPrefs. On Escape it tries
 * BackPageAction first and, if that returns false, requires a second press within two seconds to
 * quit.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProjectSetting : MonoSingleton<ProjectSetting>
{

    public AppType AT = AppType.TTT;

    /// <summary>
    /// 资源加载地址
    /// </summary>
    public string assetLoadUrl = "https://cdn.example/debug/";
    /// <summary>
    /// 返回页面列表
    /// </summary>
    public List<string> PageList = new List<string>();
    public MainType mainType;
  
    public System.Func<bool> BackPageAction;
    public int VersionCode=0;
    public int QuDaoHao = 0;

    /// <summary>
    /// Starts at negative infinity so the first Escape always shows the toast instead of quitting.
    /// </summary>
    private float doubleClickStart = float.NegativeInfinity;
    private float doubleClickTime = 2;

    /// <summary>
    /// Clones the "toast" template under the object named "Top", sets its text and attaches it to
    /// transform. It then fades the image and text and destroys the clone after the second fade.
    /// </summary>
    public void Toast(Transform transform, string content)
    {
        

        Transform Top = GameObject.Find("Top").transform;

        Transform obj = Top.Find("toast").transform;
        var toast = Object.Instantiate(obj).transform;
        toast.transform.Find("Text").GetComponent<Text>().text = content;

        toast.gameObject.SetActive(true);
        toast.SetParent(transform, false);
        // Forces layout now so the clone is sized to its new text before the fade starts.
        LayoutRebuilder.ForceRebuildLayoutImmediate(toast.GetComponent<RectTransform>());



        toast.transform.GetComponent<Image>().DOFade(1.5f, 1).OnComplete(() =>
        {
            toast.transform.GetComponent<Image>().DOFade(0.5f, 1);
            toast.transform.Find("Text").GetComponent<Text>().DOFade(0.5f, 1).OnComplete(() =>
            {
                Destroy(toast.gameObject);
            });
        });
    }






    //设置横屏
    public void SetHeng()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        

    }

    //设置竖屏
   public void SetShu()
    {
        Screen.orientation = ScreenOrientation.Portrait;
       

    }

    public void GetQQMessage(string message)
    {
        Debug.Log("QQxinxi== " + message);

        // Each call overwrites the previously stored value under this key.
        PlayerPrefs.SetString("QQ_Info", message);

    }
    public void GetPhotoUrl(string path)
    {
        Debug.Log("相机或相册图片路径== " + path);

        PlayerPrefs.SetString("PhotoUrl", path);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            // BackPageAction must be assigned before Escape is pressed; returning true means the
            // back press was handled and no exit prompt appears.
            if (!BackPageAction())
            {
                // Press at t=10 shows the toast; a press at 11.5 is within 2 seconds and quits; a
                // press at 13 instead shows the toast again and restarts the window.
                if (Time.time - doubleClickStart > this.doubleClickTime)
                {
                    this.doubleClickStart = Time.time;
                    Toast(GameObject.Find("Center").transform, "再次点击退出 八字万年历");

                }
                else if (Time.time > this.doubleClickStart)
                {
                    Application.Quit();
                }
            }

        }
    }

    
}
