/*
 * Keeps a local hotfix DLL in sync with a server, with file names that depend on
 * BDLauncher.LoadDllExtraPath. LoadDll makes sure the local dllConfig file exists, then
 * LoadLocalConfig reads it and GetoldConfig keeps the entry for hotfix<extra>.dll as the baseline.
 * With network access, StartDllLoader fetches the server manifest through DownConfig; equal UIIDs
 * call the stored callback straight away, while a mismatch runs DownDll, which replaces the DLL,
 * writes the new manifest and then calls the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BDFramework.ResourceMgr;
using UnityEngine.Networking;
using System.IO;
using BDFramework;

public class DllLoader : MonoSingleton<DllLoader>
{
    //加载DLL的URL
    private const string dllpath = "hotfix/";
    private Action dllaction;

    /// <summary>
    /// Local manifest entry for the DLL, or an empty-UIID placeholder; it replaces the server entry
    /// when no server manifest arrives.
    /// </summary>
    ManifestItem olditem;

    string url = string.Empty;

    public override void Init()
    {
        base.Init();
        // Base server address for every download, so Init has to run before StartDllLoader.
        url = ProjectSetting.instance.assetLoadUrl;
    }

    /// <summary>
    /// 加载dll
    /// </summary>
    public void LoadDll(Action action)
    {
        //创建本地dll存储路径
        string datapath = string.Format("{0}/{1}dllConfig{2}.json", Application.persistentDataPath,dllpath, BDLauncher.LoadDllExtraPath);

        string pPath = Path.GetDirectoryName(datapath);

        if (!Directory.Exists(pPath))
        {
            Directory.CreateDirectory(pPath);
        }

        // An empty file here reads back as empty JSON, giving GetoldConfig a null config and so a
        // placeholder with an empty UIID.
        if (!File.Exists(datapath))
        {
            FileStream fs = File.Create(datapath);
            fs.Close();
        }
        // Assigned before LoadLocalConfig, which reaches GetoldConfig and StartDllLoader
        // synchronously.
        dllaction = action;

        // Reads the file LoadDll just ensured: for "ios",
        // <persistentDataPath>/hotfix/dllConfigios.json.
        LoadLocalConfig(Application.persistentDataPath + "/hotfix/", GetoldConfig);

    }

    void GetoldConfig(ManifestConfig obj)
    {
        if (obj != null)
        {
            // The entry name embeds the extra path: "hotfix.dll" when it is empty, "hotfixios.dll"
            // for "ios".
            olditem = obj.GetManifestItem("hotfix" + BDLauncher.LoadDllExtraPath + ".dll");
        }
        else
        {
            olditem = new ManifestItem();
            olditem.Name = "hotfix" + BDLauncher.LoadDllExtraPath + ".dll";
            olditem.UIID = string.Empty;
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //有网络
            StartDllLoader();
        }
    }

    public void LoadLocalConfig(string url, Action<ManifestConfig> action)
    {
        url = url + "dllConfig" + BDLauncher.LoadDllExtraPath + ".json";
        string json = string.Empty;
        Debug.Log("localdllConfigpath:" + url);
        if (File.Exists(url))
        {
            string[] strarry = File.ReadAllLines(url);
            if (strarry != null)
            {
                // Lines are appended with no separator, each one logged as it goes.
                for (int i = 0; i < strarry.Length; i++)
                {
                    Debug.Log(strarry[i]);
                    json += strarry[i];
                }
            }
        }
        Debug.Log(json);
        if (string.IsNullOrEmpty(json))
        {
            action.Invoke(null);
        }
        else
        {
            action.Invoke(new ManifestConfig(json));
        }
    }
    #region 下载配置文件
    public IEnumerator DownConfig(string url, Action<ManifestConfig> action)
    {
        //下载配置
        string url2 = BDLauncher.LoadDllExtraPath == string.Empty ? url + "dllConfig" + BDLauncher.LoadDllExtraPath + ".json" : url + BDLauncher.LoadDllExtraPath + "/" + "dllConfig" + BDLauncher.LoadDllExtraPath + ".json";
        Debug.Log("DownConfigpath:" + url2);
        WWW www = new WWW(url2);
        yield return www;
        if (www.isDone)
        {
            // Failure or an empty body passes null, which makes StartDllLoader fall back to
            // olditem.
            if (www.error == null && !string.IsNullOrEmpty(www.text))
            {
                action.Invoke(new ManifestConfig(www.text));
            }
            else
            {
                action.Invoke(null);
            }
        }
    }
    #endregion
    #region 下载DLL
    IEnumerator DownDll(string path_dll,string configJson,Action action)
    {

        // Local DLL: <persistentDataPath>/hotfix/hotfix.dll, or .../hotfix/ios/hotfixios.dll for
        // "ios".
        path_dll = BDLauncher.LoadDllExtraPath == string.Empty ? path_dll + "hotfix" + BDLauncher.LoadDllExtraPath + ".dll" : path_dll + BDLauncher.LoadDllExtraPath + "/" + "hotfix" + BDLauncher.LoadDllExtraPath + ".dll";

        string spath = Path.GetDirectoryName(path_dll);

        if (!Directory.Exists(spath))
        {
            Directory.CreateDirectory(spath);
        }

        WWW www = new WWW(BDLauncher.LoadDllExtraPath == string.Empty ? url + "hotfix/hotfix.dll" : url + dllpath + BDLauncher.LoadDllExtraPath+ "/" + "hotfix" + BDLauncher.LoadDllExtraPath + ".dll");
        // Yields to wait for the request only while it is still in progress.
        if (www.isDone == false)
        {
            yield return www;
        }

        if (www.isDone)
        {
            //下载失败时保留旧的dll和配置
            if (www.error == null)
            {
                if (File.Exists(path_dll))
                {
                    File.Delete(path_dll);
                }
                byte[] bytes = www.bytes;
                FileStream fsa = File.Create(path_dll);
                fsa.Write(bytes, 0, bytes.Length);
                fsa.Flush();
                fsa.Close();
                fsa.Dispose();
                Debug.Log("dll下载完成");
                // Saved after the DLL is written, so the stored UIID changes only once the new DLL
                // is on disk.
                File.WriteAllText(Application.persistentDataPath + "/hotfix/" + "/" + "dllConfig" + BDLauncher.LoadDllExtraPath + ".json", configJson);
            }
            // Runs whether or not the download succeeded, so startup continues with the DLL
            // already present.
            if (action != null)
            {
                action.Invoke();
            }
        }

        if (www.error != null)
        {
            Debug.Log(www.error);
        }

    }
    #endregion
    #region 更新
    /// <summary>
    /// 开始加载
    /// </summary>
    public void StartDllLoader()
    {
        StartCoroutine(DownConfig(url + dllpath, (config) => 
        {
            //服务器数据, 取不到时沿用本地的
            ManifestItem item = config == null ? olditem : config.GetManifestItem("hotfix" + BDLauncher.LoadDllExtraPath + ".dll");
            // A null server manifest makes item the same object as olditem, so this branch is
            // taken and config.ToString() below only runs with a non-null config.
            if (olditem.UIID == item.UIID)
            {
                //数据一致
                Debug.Log("不用加载dll");
                dllaction.Invoke();
            }
            else
            {
                //下载DLL
                StartCoroutine(DownDll(Application.persistentDataPath + "/hotfix/", config.ToString(), dllaction));
            }

        }));
    }
    #endregion

}
