// The start example: plays the engine's part for the game's scripts. It starts the server stand-ins of stubs/Servers
// on loopback, points the settings at them, builds the scene's objects the scripts look up and runs frames until
// Application.Quit or the given seconds: dotnet run --project example -- [seconds]
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using BDFramework;
using Stubs.Servers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The servers the game talks to: the CDN, the HTTP API, the map service and the game server.
/// </summary>
public class Servers : IDisposable
{
    public GameServer Game = new GameServer();
    public CdnServer Cdn;
    public ApiServer Api = new ApiServer();
    public MapServer Map = new MapServer();

    public Servers(string cdnFolder)
    {
        Game.Start();
        CdnServer.PrepareFolder(cdnFolder, Path.Combine(AppContext.BaseDirectory, "hotfix.dll"), Game.Address);
        Cdn = new CdnServer(cdnFolder);
        Cdn.Start();
        Api.Start();
        Map.Start();
        HttpHelper.UrlDomain = Api.BaseUrl.TrimEnd('/');
        TryGetLocalLoaction.MapServiceUrl = Map.BaseUrl;
    }

    public void Dispose()
    {
        Game.Stop();
        Cdn.Stop();
        Api.Stop();
        Map.Stop();
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10;
        string root = Path.Combine(Path.GetTempPath(), "game-client");
        Application.persistentDataPath = Path.Combine(root, "persistent");
        using (Servers servers = new Servers(Path.Combine(root, "cdn")))
        {
            BuildScene(servers.Cdn.BaseUrl);
            DataListenerServer.Create("NetData").AddListener("ReceiveConnectStatic", v => Debug.Log("game server connected: " + v));
            Run(seconds);
            Console.WriteLine("CDN files sent: " + string.Join(", ", servers.Cdn.Requested));
            Console.WriteLine("heartbeats answered: " + servers.Game.HeartbeatEchoes);
        }
        return 0;
    }

    /// <summary>
    /// The scene: logging, settings, sound, the server link, the UI roots the scripts find by name, and the launcher.
    /// </summary>
    public static void BuildScene(string assetLoadUrl)
    {
        new GameObject("BDebug").AddComponent<BDebug>().IsLog = true;
        ProjectSetting setting = new GameObject("ProjectSetting").AddComponent<ProjectSetting>();
        setting.assetLoadUrl = assetLoadUrl;
        setting.BackPageAction = () => false;
        GameObject sound = new GameObject("SoundManger");
        for (int i = 0; i < 5; i++)
        {
            sound.AddComponent<AudioSource>();
        }
        sound.AddComponent<SoundManger>();

        Transform top = new GameObject("Top").transform;
        Transform notice = Child(top, "OffLineNotice", typeof(Image));
        Child(notice, "Image", typeof(Image));
        Child(notice, "Text", typeof(Text));
        Transform toast = Child(top, "toast", typeof(Image));
        Child(toast, "Text", typeof(Text));
        toast.gameObject.SetActive(false);
        new GameObject("Center");
        Transform load = new GameObject("UILoadAssest").transform;
        Child(load, "Slider", typeof(Slider));
        Child(load, "Text", typeof(Text));
        Transform tip = Child(load, "OffLineTip", typeof(Image));
        Child(tip, "sure", typeof(UIMessageButton));
        tip.gameObject.SetActive(false);

        new GameObject("ConnecteManager").AddComponent<ConnecteManager>();
        new GameObject("BDLauncher").AddComponent<BDLauncher>();
    }

    public static Transform Child(Transform parent, string name, params Type[] components)
    {
        Transform child = new GameObject(name, components).transform;
        child.SetParent(parent, false);
        return child;
    }

    /// <summary>
    /// Runs frames of 1/30 s in real time until Application.Quit or the given seconds.
    /// </summary>
    public static void Run(float seconds)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        while (!EngineHost.QuitRequested && watch.Elapsed.TotalSeconds < seconds)
        {
            EngineHost.Frame(1 / 30f);
            Thread.Sleep(33);
        }
    }
}
