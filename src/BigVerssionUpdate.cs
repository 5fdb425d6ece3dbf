/*
 * Downloads an update package over HTTP into a per-platform local folder, shows its progress on a
 * slider and a percentage label, then hands the finished file to an installer. The constructor
 * runs Init, which finds the UI under the given transform, names the file from the app version,
 * starts the download and hooks Update into BDLauncher.OnUpdate. On each frame, ShowProgress
 * copies the downloader's progress to the UI. When progress reaches 1 and the completion callback
 * has set httpThreadFinish, the panel hides and the frame hook is removed. Installation then
 * starts either directly or after a permission tip, and RequestQX retries every two seconds until
 * permission is reported.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using BDFramework;
using BDFramework.Mgr;
using UnityEngine;
using UnityEngine.UI;

public class BigVerssionUpdate
{
    /// <summary>
    /// Default name only: Init replaces it with "TTT" plus Application.version plus ".apk", so
    /// version 1.2.0 gives "TTT1.2.0.apk". Being static, it is shared by the download target and by
    /// the install path built in RequestQX.
    /// </summary>
    public static string savefilename = "TTT.apk";
    private bool isDone;

    HttpDownLoad httpdownloadapp;
    /// <summary>
    /// Set by the download completion callback; ShowProgress needs both this flag and progress == 1
    /// before it finishes, and PermissionTip clears it again.
    /// </summary>
    private bool httpThreadFinish;
    Transform transform;

    public string wwwurl = string.Empty;
    string MoblieType;

    Slider slider;
    Text text;

    /// <summary>
    /// 本地路径
    /// </summary>
    public static string localPath
    {

        get
        {

            // Android and iOS use persistent storage, and the two editor platforms use the
            // project's StreamingAssets folder. Any other platform yields an empty string, so
            // paths built as localPath + "/" + name start at "/".
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.persistentDataPath;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return Application.persistentDataPath;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor)
            {

                return Application.dataPath + "/StreamingAssets/";

            }
            else if (Application.platform == RuntimePlatform.WindowsEditor)
            {

                return Application.dataPath + "/StreamingAssets";

            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Init runs at once, so trans must already have a Text and a Slider among its children, and
    /// url must be final before the call.
    /// </summary>
    public BigVerssionUpdate(Transform trans, string url)
    {

        this.transform = trans;
        wwwurl = url;

        Init();

    }
    void Init()
    {

        text = transform.GetComponentInChildren<Text>();
        slider = transform.GetComponentInChildren<Slider>();
        slider.value = 0;
        text.text = "0%";
        // Reassigning the static name here keeps the download target and the later install path on
        // the same versioned file.
        savefilename = "TTT" + Application.version + ".apk";
        BeignDownload();

        // Subscribing after the download starts is harmless, because ShowProgress does nothing
        // while httpdownloadapp is null.
        BDFramework.BDLauncher.OnUpdate += this.Update;
    }

    public void BeignDownload()
    {

        // Only a local-area-network connection starts the download; on mobile data or with no
        // network nothing is fetched and the label stays at "0%".
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            DownloadApp();

        }
    }
    void DownloadFinished()
    {

        // Passed to HttpDownLoad.DownLoad as the completion callback; ShowProgress reads the flag
        // on a later frame.
        httpThreadFinish = true;
    }
    void OnDestroy()
    {
        BDFramework.BDLauncher.OnUpdate -= this.Update;
        httpdownloadapp = null;
        if (httpdownloadapp != null)
        {

            httpdownloadapp.Close();
        }


    }
    void Update()
    {
        ShowProgress();
    }
    void ShowProgress()
    {

        if (httpdownloadapp != null)
        {

            slider.value = httpdownloadapp.progress;
            if (!httpThreadFinish)
            {
                // The int cast truncates, so progress 0.456 shows "45%". Once the completion flag
                // is set the label reads "100%" even if progress is still below 1.
                text.text = (int)(httpdownloadapp.progress * 100) + "%";

            }
            else
            {


                text.text = "100%";
            }
            // Exact comparison with 1: both conditions must hold in the same frame for the install
            // step to run.
            if (httpdownloadapp.progress == 1 && httpThreadFinish)
            {
                text.text = "100%";
                slider.value = 1f;
                transform.gameObject.SetActive(false);
                // Unsubscribing stops further ShowProgress calls, so the install step starts only
                // once per download.
                BDFramework.BDLauncher.OnUpdate -= this.Update;
                // SDK version 24 or lower installs straight away, while higher versions first show
                // a tip and wait for the user to confirm.
                if (ThirdParty.instance.SDKVersion <= 24)
                {
                    RequestQX();
                }
                else
                {
                    PermissionTip();
                }
            }
        }
    }

    /// <summary>
    /// 先提示用户
    /// </summary>
    private void PermissionTip()
    {
        httpThreadFinish = false;

        GameObject prefab = GameObject.Instantiate(BDFramework.ResourceMgr.BResources.Load<GameObject>("Tips", "ImportantTip"));
        // Attached to the panel's parent because the panel itself was just deactivated.
        prefab.transform.SetParent(transform.parent, false);
        prefab.SetActive(true);
        prefab.transform.localPosition = Vector3.zero;
        Text text = prefab.transform.GetComponentInChildren<Text>();

        text.text = $"您的手机安装此次更新,需要您的授权,\n确认后,在弹出的列表页找到【{Application.productName}】,点开后授权安装。";



        UIMessageButton button = prefab.transform.GetComponentInChildren<UIMessageButton>();

        // Every press calls RequestQX, and each such call can start its own retry loop.
        button.onClick.AddListener(() =>
                {
                    RequestQX();

                });
    }

    /// <summary>
    /// 申请权限
    /// </summary>
    private void RequestQX()
    {
        //Permission status check
        if (ThirdParty.instance.SDKVersion <= 24)
        {
            // The SDK check is repeated here so that calls from the tip button and from the retry
            // coroutine also install directly on older versions.
            InstallApk(localPath + "/" + savefilename);
            return;
        }
        
        var state = ThirdParty.instance.Requestpermission();

        //if you have requested permission for 'access to external storage'.
        if (state == "1")
        {
            InstallApk(localPath + "/" + savefilename);
        }
        else
        {
            // Any result other than "1" waits two seconds in NextRequse and calls RequestQX again,
            // with no limit on the number of rounds.
            IEnumeratorTool.StartCoroutineAB(NextRequse());
        }
    }

    /// <summary>
    /// 二次申请
    /// </summary>
    /// <returns></returns>
    public IEnumerator NextRequse()
    {
        yield return new WaitForSeconds(2);
        RequestQX();
    }

    /// <summary>
    /// 提示安装
    /// </summary>
    /// <param name="path"></param>
    private void InstallApk(string path)
    {
        ThirdParty.instance.InstallApk(path);
    }

    /// <summary>
    /// 删除文件夹下所有文件
    /// </summary>
    /// <param name="srcPath"></param>
    public static void DelectDir(string srcPath)
    {
        // Empties srcPath but keeps the folder itself, and subfolders are removed recursively. The
        // first exception, such as a missing folder or a locked file, is logged and ends the loop,
        // so later entries are left in place.
        try
        {
            DirectoryInfo dir = new DirectoryInfo(srcPath);
            Debug.Log(srcPath);
            FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
            foreach (FileSystemInfo i in fileinfo)
            {
                if (i is DirectoryInfo)
                {
                    DirectoryInfo subdir = new DirectoryInfo(i.FullName);
                    subdir.Delete(true);
                }
                else
                {
                    File.Delete(i.FullName);
                }
            }
        }
        catch (Exception e)
        {

            Debug.Log(e);
        }


    }
    /// <summary>
    /// 获取当前更新包的保存路径
    /// </summary>
    /// <returns></returns>
    public string GetSavePath()
    {

        // Same platform choice as localPath, except that the Windows editor path also ends with
        // "/"; DownloadApp builds its paths from localPath, not from this method.
        if (Application.platform == RuntimePlatform.Android)
        {
            return Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {

            return Application.dataPath + "/StreamingAssets/";

        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {

            return Application.dataPath + "/StreamingAssets/";

        }
        return string.Empty;
    }
    /// <summary>
    /// 下载APP
    /// </summary>
    public void DownloadApp()
    {
        Debug.Log("开始下载");
        if (File.Exists(localPath + "/" + savefilename))
        {

            // Removes an earlier file of the same name so the download writes a fresh copy.
            File.Delete(localPath + "/" + savefilename);
        }
        if (!Directory.Exists(localPath))
        {
            // CreateDirectory also creates any missing parent folders.
            Directory.CreateDirectory(localPath);
        }

        httpdownloadapp = new HttpDownLoad();
        // The folder and the file name are passed separately; DownloadFinished is the completion
        // callback that sets httpThreadFinish.
        httpdownloadapp.DownLoad(wwwurl, localPath, savefilename, DownloadFinished, System.Threading.ThreadPriority.Normal);

    }

}
