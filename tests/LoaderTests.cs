/*
 * Drives the hotfix DLL loader, the calendar data loader, the launcher and the asset-bundle queue
 * against a CDN folder and the persistent data path. Cdn writes path and content pairs into the
 * cdn folder and starts the server on its first call, pointing ProjectSetting.assetLoadUrl at it;
 * later calls only add files. The loaders are expected to compare each UIID in a remote manifest
 * with the saved manifest and fetch a file only when the two differ. Failed fetches must keep the
 * local files. Progress and offline events are caught with Listen on BDFrameLife, and Dispose
 * stops the server before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BDFramework;
using Stubs.Servers;
using UnityEngine;
using Xunit;

public class LoaderTests : GameTest
{
    private CdnServer cdn;
    /// <summary>
    /// Counts completion callbacks across the chained loads in one test; waits target 1, 2 or 3,
    /// and nothing resets it within a test.
    /// </summary>
    private int done;

    public override void Dispose()
    {
        cdn?.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Takes alternating relative path and content arguments: ("hotfix/a.json", "x") writes x to
    /// folder/hotfix/a.json after creating hotfix/; an odd count throws at files[i + 1].
    /// </summary>
    private static void Write(string folder, params string[] files)
    {
        for (int i = 0; i < files.Length; i += 2)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, files[i])));
            File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
        }
    }

    private void Cdn(params string[] files)
    {
        string folder = Path.Combine(Folder, "cdn");
        Write(folder, files);
        // Only the first call starts the server and creates ProjectSetting, so a test can add
        // files between loads, and cdn.Requested keeps growing across them.
        if (cdn == null)
        {
            cdn = new CdnServer(folder);
            cdn.Start();
            new GameObject("ProjectSetting").AddComponent<ProjectSetting>().assetLoadUrl = cdn.BaseUrl;
        }
    }

    private static string Saved(string name) => File.ReadAllText(Path.Combine(Application.persistentDataPath, name));

    /// <summary>
    /// Builds a one-entry manifest: Manifest("hotfix.dll", "7") gives
    /// [{"Name":"hotfix.dll","UIID":"7"}], and saved configs are compared to it as exact strings.
    /// </summary>
    private static string Manifest(string name, string uiid) => "[{\"Name\":\"" + name + "\",\"UIID\":\"" + uiid + "\"}]";

    /// <summary>
    /// Calls the StartCount getter of Hotfix.HotfixMain inside the loaded hotfix domain.
    /// </summary>
    private static int Started() => (int)BDLauncher.AppDomain.Invoke("Hotfix.HotfixMain", "get_StartCount", null);

    [Fact]
    public void StartRunsTheHotfixAndServerAndASecondStartDownloadsNothing()
    {
        string persistent = Application.persistentDataPath;
        int updates = 0;
        Action count = () => updates++;
        BDLauncher.OnUpdate += count;
        try
        {
            using (Servers servers = new Servers(Path.Combine(Folder, "cdn")))
            {
                Program.BuildScene(servers.Cdn.BaseUrl);
                // Waits until the hotfix is loaded and started once and the game server has echoed
                // at least one heartbeat.
                Assert.True(RunUntil(() => BDLauncher.AppDomain != null && Started() == 1 && servers.Game.HeartbeatEchoes > 0));
                // OnUpdate must fire once per frame: five frames give five calls.
                updates = 0;
                Frames(5);
                Assert.Equal(5, updates);

                // Resets the engine but restores the persistent path and clears AppDomain and the
                // request log, so the second scene starts from the files that the first run saved.
                EngineHost.Reset();
                Application.persistentDataPath = persistent;
                BDLauncher.AppDomain = null;
                servers.Cdn.Requested.Clear();
                Program.BuildScene(servers.Cdn.BaseUrl);
                Assert.True(RunUntil(() => BDLauncher.AppDomain != null && Started() == 1));
                // The second start must reuse the saved files, fetching no DLL or .wnl at all.
                Assert.DoesNotContain(servers.Cdn.Requested, p => p.EndsWith("hotfix.dll") || p.EndsWith(".wnl"));
            }
        }
        finally
        {
            // OnUpdate is static, so the handler is removed even when an assertion fails, or it
            // would keep counting in later tests.
            BDLauncher.OnUpdate -= count;
        }
    }

    [Fact]
    public void HotfixUpdateSavesANewUiidsDllAndConfig()
    {
        // No local manifest exists, so UIID 7 counts as new.
        Cdn("hotfix/dllConfig.json", Manifest("hotfix.dll", "7"), "hotfix/hotfix.dll", "dll7");
        bool saved = false;
        // The callback reads the saved DLL itself, so saved turns true only if the file is on disk
        // by the time LoadDll calls back.
        DllLoader.instance.LoadDll(() => saved = Saved("hotfix/hotfix.dll") == "dll7");
        Assert.True(RunUntil(() => saved));
        Assert.Equal(Manifest("hotfix.dll", "7"), Saved("hotfix/dllConfig.json"));
    }

    [Fact]
    public void CalendarDataUpdateSavesANewUiidsDataWithProgress()
    {
        List<object> single = Listen("BDFrameLife", "SingleLoadAssetBundleProcess");
        List<object> texts = Listen("BDFrameLife", "LoadAssetBundleProcess");
        Cdn("hotfix/dbConfigwnl.json", Manifest("WanNianLiData.wnl", "7"), "hotfix/WanNianLiData.wnl", "db7");
        bool saved = false;
        DBLoader.instance.LoadDB(() => saved = Saved("hotfix/WanNianLiData.wnl") == "db7");
        // Three single-bundle progress reports (0, 0.5, 1) are awaited, and saved must already be
        // true by then.
        Assert.True(RunUntil(() => single.Count == 3));
        Assert.True(saved);
        Assert.Equal(Manifest("WanNianLiData.wnl", "7"), Saved("hotfix/dbConfigwnl.json"));
        Assert.Equal(new object[] { 0f, 0.5f, 1f }, single);
        // The text counts files as 0/1 for the first two steps and 1/1 for the last.
        Assert.Equal(new[] { "开始验证数据...0/1", "正在加载日历最新数据...0/1", "数据加载完毕...1/1" }, texts);
    }

    [Fact]
    public void SameUiidDownloadsNothingAndAnExtraPathUsesItsSubFolder()
    {
        Cdn("hotfix/dllConfig.json", Manifest("hotfix.dll", "1"), "hotfix/hotfix.dll", "dll",
            "hotfix/dbConfigwnl.json", Manifest("WanNianLiData.wnl", "1"), "hotfix/WanNianLiData.wnl", "db");
        // The local manifests already hold UIID 1, the same as the CDN, so the assertion below
        // finds no DLL or .wnl request.
        Write(Application.persistentDataPath, "hotfix/dllConfig.json", Manifest("hotfix.dll", "1"),
            "hotfix/dbConfigwnl.json", Manifest("WanNianLiData.wnl", "1"));
        // LoadDB runs inside LoadDll's callback, so each increment of done marks one full
        // DLL-then-data pass.
        DllLoader.instance.LoadDll(() => DBLoader.instance.LoadDB(() => done++));
        Assert.True(RunUntil(() => done == 1));
        Assert.DoesNotContain(cdn.Requested, p => p.EndsWith("hotfix.dll") || p.EndsWith(".wnl"));

        // With extra path x, files come from hotfix/x/ and the DLL and its config gain an x
        // suffix. Both data files are saved under hotfix/x/, while the DLL manifest is saved as
        // hotfix/dllConfigx.json.
        BDLauncher.LoadDllExtraPath = "x";
        Cdn("hotfix/x/dllConfigx.json", Manifest("hotfixx.dll", "2"), "hotfix/x/hotfixx.dll", "dllx",
            "hotfix/x/dbConfigwnl.json", Manifest("WanNianLiData.wnl", "2"), "hotfix/x/WanNianLiData.wnl", "dbx");
        DllLoader.instance.LoadDll(() => DBLoader.instance.LoadDB(() => done++));
        Assert.True(RunUntil(() => done == 2));
        Assert.Equal("dllx", Saved("hotfix/x/hotfixx.dll"));
        Assert.Equal("dbx", Saved("hotfix/x/WanNianLiData.wnl"));
        Assert.Equal(Manifest("hotfixx.dll", "2"), Saved("hotfix/dllConfigx.json"));
    }

    [Fact]
    public void FailedDownloadsKeepTheLocalDataAndCarryOn()
    {
        // Local copies are at version 1; the first pass has an empty CDN, so every fetch fails and
        // done must still advance.
        Write(Application.persistentDataPath, "hotfix/dllConfig.json", Manifest("hotfix.dll", "1"), "hotfix/hotfix.dll", "dll1",
            "hotfix/dbConfigwnl.json", Manifest("WanNianLiData.wnl", "1"), "hotfix/WanNianLiData.wnl", "db1");
        Cdn();
        DllLoader.instance.LoadDll(() => DBLoader.instance.LoadDB(() => done++));
        Assert.True(RunUntil(() => done == 1));

        // The manifests now claim version 2 but the files are missing, so the old files and the
        // old manifests must both stay.
        Cdn("hotfix/dllConfig.json", Manifest("hotfix.dll", "2"), "hotfix/dbConfigwnl.json", Manifest("WanNianLiData.wnl", "2"));
        DllLoader.instance.LoadDll(() => DBLoader.instance.LoadDB(() => done++));
        Assert.True(RunUntil(() => done == 2));
        Assert.Equal(("dll1", "db1"), (Saved("hotfix/hotfix.dll"), Saved("hotfix/WanNianLiData.wnl")));
        Assert.Equal(Manifest("hotfix.dll", "1"), Saved("hotfix/dllConfig.json"));
        Assert.Equal(Manifest("WanNianLiData.wnl", "1"), Saved("hotfix/dbConfigwnl.json"));

        // Offline, LoadDB must call back at once, since done is checked without any wait.
        Application.internetReachability = NetworkReachability.NotReachable;
        DBLoader.instance.LoadDB(() => done++);
        Assert.Equal(3, done);
    }

    /// <summary>
    /// Runs DownAssestBundle as a coroutine on a new host object; done goes up when the whole queue
    /// is finished, and path defaults to the assets/ folder that Saved reads below.
    /// </summary>
    private void Download(string url, Queue<string> names, string path = "assets/")
    {
        new GameObject("host").AddComponent<MonoBehaviour>().StartCoroutine(
            new DownAssestBundleClass().DownAssestBundle(url, path, "list.json", names, () => done++));
    }

    [Fact]
    public void AssetQueueSavesEveryNameWithProgressThenTheAction()
    {
        List<object> texts = Listen("BDFrameLife", "LoadAssetBundleProcess");
        Cdn("a.ab", "A", "sub/b.ab", "B");
        Download(cdn.BaseUrl, new Queue<string>(new[] { "a.ab", "sub/b.ab" }));
        Assert.True(RunUntil(() => done == 1));
        Assert.Equal("A", Saved("assets/a.ab"));
        Assert.Equal("B", Saved("assets/sub/b.ab"));
        // One progress text per saved bundle, counting 1/2 and then 2/2.
        Assert.Equal(new[] { "正在加载请稍后...1/2", "正在加载请稍后...2/2" }, texts);
    }

    [Fact]
    public void AssetQueueStopsOfflineAndOn404ToResumeAndSkipsNamesOutsideItsFolder()
    {
        // Offline, the queue must stop within two frames and publish one DownAssestClass that
        // keeps url, path and the untouched queue for a resume.
        List<object> lost = Listen("BDFrameLife", "LoadAssetBundleDuanWang");
        Cdn("x", "X");
        Application.internetReachability = NetworkReachability.NotReachable;
        Download(cdn.BaseUrl, new Queue<string>(new[] { "gone.ab", "../x" }));
        Frames(2);
        DownAssestClass resume = Assert.IsType<DownAssestClass>(Assert.Single(lost));
        Assert.Equal(new[] { "gone.ab", "../x" }, resume.Queuename);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Resuming online, gone.ab gets a 404; the published queue then has it behind ../x, so the
        // failed name goes to the back and the run stops.
        Download(resume.url, resume.Queuename, resume.path);
        Assert.True(RunUntil(() => lost.Count == 2));
        resume = (DownAssestClass)lost[1];
        Assert.Equal(new[] { "../x", "gone.ab" }, resume.Queuename);

        Cdn("gone.ab", "G");
        // With gone.ab present the queue finishes once, and done stays at 1 two frames later; ../x
        // is skipped and nothing is written outside the assets folder.
        Download(resume.url, resume.Queuename, resume.path);
        Assert.True(RunUntil(() => done == 1));
        Frames(2);
        Assert.Equal(1, done);
        Assert.Equal("G", Saved("assets/gone.ab"));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "x")));
    }
}
