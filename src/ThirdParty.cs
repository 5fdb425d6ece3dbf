/*
 * Connects the game to Android Java helper classes and to the share API. Init builds the Java
 * objects and keeps the value returned by the helper's Init as SDKVersion, so the permission and
 * install calls depend on it running first. Permission queries return strings from Java, and
 * RecordBtnManager treats "0" as refused. The image shares capture a screenshot, wait in a
 * coroutine until the file exists, then open the share panel. The text shares pass their arguments
 * straight to DirectShare.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
 
public class ThirdParty : MonoSingleton<ThirdParty>
{
    AndroidJavaObject androidObject;
    AndroidJavaObject activity;
    AndroidJavaObject androidObject_Clipboard;
    public int SDKVersion;
    public override void Init()
    {
        base.Init();
        JarInit();
    }
    void JarInit()
    {
        androidObject_Clipboard = new AndroidJavaObject("com.example.renrerel.ClipboardTools");
        androidObject = new AndroidJavaObject("com.example.renrerel.UpdateVersion");
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        // The current activity is passed to the helper's Init, and its int result is kept in
        // SDKVersion.
        SDKVersion =  androidObject.Call<int>("Init",activity);
    }
    public string GetYYPermission()
    {
        return  androidObject.Call<string>("Getyuyin");
    }
    public string GetStoragePermission()
    {
        return androidObject.Call<string>("GetStorage");
    }
    public string GetlocationPermission()
    {
        return androidObject.Call<string>("GetLocation");
    }
    public string Requestpermission()
    {
        return androidObject.Call<string>("Permissons_UnknownSources");
    }
    public void InstallApk(string path)
    {
        androidObject.Call("InstallAPK", path);
    }
    public string GetBatteryInfo()
    {
        // Each call builds a new helper object and looks up the current activity again; the string
        // comes from a static Java method.
        AndroidJavaObject battery = new AndroidJavaObject("com.example.renrerel.Batteryctivity");
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
        return battery.CallStatic<string>("MonitorBatteryState", currentActivity);
    }
    public void OnBatteryDataBack(string data)
    {
        // The data must hold at least three '|' fields: level, scale and charging flag. For
        // example, "50|100|1" gives progress 50 / 100 = 0.5. Fewer fields throw
        // IndexOutOfRangeException, and non-numeric values throw FormatException.
        var msgs = data.Split('|');
        var level = int.Parse(msgs[0]);
        var scale = float.Parse(msgs[1]);
        var progress = level / scale;
        var is_charging = msgs[2];
    }

    
  public int  CheckDingDing()
    {
        AndroidJavaObject util = new AndroidJavaObject("com.Rendabex.licaidoudizhu.CommonUtil");
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        int installed = util.Call<int>("CheckDingDing", currentActivity);
        UnityEngine.Debug.LogError("是否安装--"+installed);
        return installed;
    }
    #region Sharing

    public void UmengShareImage()
    {
        string path = string.Empty;
        // CaptureScreenshot writes the file at the end of the frame, so the share below waits until
        // the new image exists. On mobile, a bare file name is saved under persistentDataPath,
        // which is why that path is used.
        UnityEngine.ScreenCapture.CaptureScreenshot("screencapture.png");

        // On any other platform path stays empty, so the file is looked for at /screencapture.png.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = Application.dataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = Application.dataPath;
            // Removing "/Assets" turns the Assets folder path into the project folder, where the
            // editor saves the screenshot.
            path = path.Replace("/Assets", "");
        }

        path = path + "/screencapture.png";
        // Deleting any earlier screenshot first stops the coroutine from sharing a stale image
        // before the new one is written; Delete does not throw when the file is missing.
        File.Delete(path);
        Platform[] platforms = new Platform[] { Platform.WEIXIN, Platform.WEIXIN_CIRCLE };//2个数据位置固定，首位是分享到微信，第二位是分享到朋友圈

        StartCoroutine(ShareWhenSaved(platforms, path));
    }
    /// <summary>
    /// Opens the share once the screenshot file exists.
    /// </summary>
    IEnumerator ShareWhenSaved(Platform[] platforms, string path)
    {
        // Checks once per frame until CaptureScreenshot has written the file.
        while (!File.Exists(path))
            yield return null;
        Social.OpenShareWithImagePath(platforms, string.Empty, path, string.Empty, string.Empty, null);
    }
    /// <summary>
    /// Uses the same capture, path and wait as the overload without parameters, but shares to the
    /// given platforms.
    /// </summary>
    public void UmengShareImage(Platform[] platforms)
    {
        string path = string.Empty;
        UnityEngine.ScreenCapture.CaptureScreenshot("screencapture.png");

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            path = Application.dataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            path = Application.dataPath;
            path = path.Replace("/Assets", "");
        }

        path = path + "/screencapture.png";
        File.Delete(path);

        StartCoroutine(ShareWhenSaved(platforms, path));

    }
    /// <summary>
    /// 友盟调用：
    /// * @param part UMShareAPI.PLATFORM_WECHAT微信, UMShareAPI.PLATFORM_SINA微博, UMShareAPI.PLATFORM_QQ  qq  
    /// * @param shareText 分享的文本  
    /// * @param imagepath 附带图片
    /// * @param title 分享的标题 
    /// * @param targeturl 超连接
    /// * @param callback 回调
    /// </summary>
    public void UmengShareText(UmengData data)
    {
        // Only the first entry of data.part is used as the target platform.
        Social.DirectShare(data.part[0], data.text, data.Imagepath, data.title, data.targeturl, data.callback);
    }

    public void PicShareFunction(string RoomID, string RoomInfo)
    {
        Debug.Log("调用微信分享");
        // Shares straight to WeChat with the room number in both the title and the text, and with
        // no image.
        Social.DirectShare(Platform.WEIXIN, "  桌号:" + RoomID + "天天踢 " + RoomInfo + "http://www.cardroom.example/", string.Empty, "桌号:" + RoomID, string.Empty, null);
    }

    #endregion
}
