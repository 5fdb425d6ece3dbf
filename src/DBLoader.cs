/*
 * Keeps a local data file in sync with a server, steered by a manifest JSON stored next to it.
 * LoadDB makes sure the local config file exists, reads it through LoadLocalConfig, and
 * GetoldConfig keeps its entry for WanNianLiData.wnl as the baseline. With network access,
 * StartDBLoader fetches the server manifest through DownConfig and compares UIIDs; a mismatch runs
 * DownDB, which replaces the file and then the local manifest. The callback given to LoadDB is
 * held in dbaction, and progress is published through dataService along the way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BDFramework.ResourceMgr;
using System;
using System.IO;
using BDFramework;


/// <summary>
/// 热更数据库下载
/// </summary>
public class DBLoader : MonoSingleton<DBLoader>
{
    //加载数据库的URL
    private const string dbpath = "hotfix/";
    private Action dbaction;
    /// <summary>
    /// Local manifest entry whose UIID is compared with the server's; it also stands in for the
    /// server entry when no server manifest arrives.
    /// </summary>
    ManifestItem olditem;

    string url = string.Empty;
    /// <summary>
    /// Publishes progress under two keys: a fraction under SingleLoadAssetBundleProcess (0, 0.5, 1)
    /// and a status text under LoadAssetBundleProcess.
    /// </summary>
    DataListenerService dataService = DataListenerServer.Create("BDFrameLife");

    public override void Init()
    {
        base.Init();
        // url is only set here, and every request address is built from it, so Init has to run
        // before StartDBLoader.
        url = ProjectSetting.instance.assetLoadUrl;
    }

    /// <summary>
    /// 加载数据库
    /// </summary>
    public void LoadDB(Action action)
    {
        //创建本地数据库存储路径
        string datapath = string.Format("{0}/{1}dbConfigwnl.json", Application.persistentDataPath, dbpath);

        string pPath = Path.GetDirectoryName(datapath);
        if (!Directory.Exists(pPath))
        {
            Directory.CreateDirectory(pPath);
        }

        // An empty file reads back as empty JSON, so LoadLocalConfig passes null and GetoldConfig
        // builds a placeholder entry.
        if (!File.Exists(datapath))
        {
            FileStream fs = File.Create(datapath);
            fs.Close();
        }

        // Assigned before LoadLocalConfig because that call reaches GetoldConfig synchronously,
        // which may invoke dbaction at once when offline.
        dbaction = action;

        LoadLocalConfig(string.Format("{0}/{1}", Application.persistentDataPath, dbpath), GetoldConfig);

    }

    void GetoldConfig(ManifestConfig obj)
    {
        if (obj != null)
        {
            olditem = obj.GetManifestItem("WanNianLiData.wnl");
        }
        else
        {
            // Placeholder with an empty UIID: any non-empty server UIID differs from it, so the
            // first run downloads the file.
            olditem = new ManifestItem();
            olditem.Name = "WanNianLiData.wnl";
            olditem.UIID = string.Empty;
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //有网络
            StartDBLoader();
        }
        else
        {
            //无网络时用本地数据
            dbaction.Invoke();
        }
    }

    public void LoadLocalConfig(string url, Action<ManifestConfig> action)
    {
        url = string.Format("{0}dbConfigwnl.json", url);
        string json = string.Empty;
        if (File.Exists(url))
        {
            // Lines are joined with no separator; a missing or empty file leaves json empty and
            // the callback receives null.
            string[] strarry = File.ReadAllLines(url);
            if (strarry != null)
            {
                json = string.Join(string.Empty, strarry);
            }
        }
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
        dataService.SetData("SingleLoadAssetBundleProcess", 0f, true);
        dataService.SetData("LoadAssetBundleProcess", "开始验证数据...0/1", true);
        //下载配置
        string url2 = string.IsNullOrEmpty(BDLauncher.LoadDllExtraPath) ? string.Format("{0}dbConfigwnl.json", url) : string.Format("{0}{1}/dbConfigwnl.json", url, BDLauncher.LoadDllExtraPath);
        BDebug.Log(string.Format("DownConfigpath:{0}", url2));
        WWW www = new WWW(url2);
        yield return www;
        if (www.isDone)
        {
            // A failed request or an empty body both pass null, which StartDBLoader treats as
            // keeping the local data.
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
    #region 下载DB
    IEnumerator DownDB(string path_db,string configJson,Action action)
    {
        dataService.SetData("SingleLoadAssetBundleProcess", 0.5f, true);
        dataService.SetData("LoadAssetBundleProcess", "正在加载日历最新数据...0/1", true);

        // Local target: <persistentDataPath>/hotfix/WanNianLiData.wnl, or
        // .../hotfix/ios/WanNianLiData.wnl for "ios".
        path_db = string.IsNullOrEmpty(BDLauncher.LoadDllExtraPath) ? string.Format("{0}WanNianLiData.wnl", path_db) : string.Format("{0}{1}/WanNianLiData.wnl", path_db, BDLauncher.LoadDllExtraPath);

        string spath = Path.GetDirectoryName(path_db);

        if (!Directory.Exists(spath))
        {
            Directory.CreateDirectory(spath);
        }

        string dburl = string.IsNullOrEmpty(BDLauncher.LoadDllExtraPath) ? string.Format("{0}{1}WanNianLiData.wnl", url, dbpath) : string.Format("{0}{1}{2}/WanNianLiData.wnl", url, dbpath, BDLauncher.LoadDllExtraPath);
        WWW www = new WWW(dburl);
        yield return www;
        if (www.isDone)
        {
            //下载失败时保留旧的数据和配置
            if (www.error == null)
            {
                if (File.Exists(path_db))
                {
                    File.Delete(path_db);
                }
                byte[] bytes = www.bytes;
                FileStream fsa = File.Create(path_db);
                fsa.Write(bytes, 0, bytes.Length);
                fsa.Flush();
                fsa.Close();
                fsa.Dispose();
                // The manifest is saved only after the new file is written, so the stored UIID
                // changes only once the data is on disk.
                File.WriteAllText(string.Format("{0}/{1}/dbConfigwnl.json", Application.persistentDataPath, dbpath), configJson);
            }
            // Runs on success and on failure alike, so the caller continues with whichever file is
            // present.
            if (action != null)
            {
                action.Invoke();
            }
            dataService.SetData("SingleLoadAssetBundleProcess", 1f, true);
            dataService.SetData("LoadAssetBundleProcess", "数据加载完毕...1/1", true);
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
    public void StartDBLoader()
    {
        StartCoroutine(DownConfig(string.Format("{0}{1}", url, dbpath),(config)=> 
        {
            //服务器数据, 取不到时沿用本地的
            ManifestItem item = config == null ? olditem : config.GetManifestItem("WanNianLiData.wnl");
            // When the server manifest is null, item is olditem itself, so this branch matches and
            // config.ToString() below is only reached with a non-null config.
            if (olditem.UIID == item.UIID)
            {
                //数据一致
                dbaction.Invoke();
                dataService.SetData("SingleLoadAssetBundleProcess", 1f, true);
                dataService.SetData("LoadAssetBundleProcess", "数据加载完毕...1/1", true);
            }
            else
            {
                //下载DB
                StartCoroutine(DownDB(string.Format("{0}/{1}", Application.persistentDataPath, dbpath), config.ToString(), dbaction));
            }

        }));
    }
    #endregion
}
