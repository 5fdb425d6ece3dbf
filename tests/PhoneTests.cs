/*
 * Covers the app update download and install, the location lookup, the ThirdParty device calls and
 * the share functions. Android Java calls are answered through AndroidJavaObject.Answer, keyed by
 * class and method name. Start sets the SDK level answer and records each InstallAPK path in
 * installs before starting the servers. Update builds the scene and writes a seeded random apk
 * into the cdn folder before creating BigVerssionUpdate on UILoadAssest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PhoneTests : GameTest
{
    /// <summary>
    /// Java class whose Init, InstallAPK, permission and location calls are answered below.
    /// </summary>
    const string Java = "com.example.renrerel.UpdateVersion";
    List<string> installs = new List<string>();

    Servers Start(int sdk)
    {
        // Init answers with the SDK level; the permission test passes 26, the others 24.
        AndroidJavaObject.Answer(Java, "Init", _ => sdk);
        AndroidJavaObject.Answer(Java, "InstallAPK", a => { installs.Add((string)a[0]); return null; });
        return new Servers(Path.Combine(Folder, "cdn"));
    }

    (Transform, BigVerssionUpdate, byte[]) Update(Servers s)
    {
        // The apk is written before BigVerssionUpdate is created, so the file is already there
        // when it is requested.
        Program.BuildScene(s.Cdn.BaseUrl);
        byte[] apk = new byte[300000];
        // A seeded Random gives the same 300000 bytes on every run, and the saved file is compared
        // byte for byte.
        new Random(1).NextBytes(apk);
        File.WriteAllBytes(Path.Combine(s.Cdn.Folder, "app.apk"), apk);
        Transform ui = GameObject.Find("UILoadAssest").transform;
        return (ui, new BigVerssionUpdate(ui, s.Cdn.BaseUrl + "app.apk"), apk);
    }

    [Fact]
    public void AppUpdateDownloadsThenInstalls()
    {
        using Servers s = Start(24);
        var (ui, _, apk) = Update(s);
        // Fixed save name under the persistent path that the install call must receive.
        string path = Application.persistentDataPath + "/TTT1.0.apk";
        Assert.True(RunUntil(() => installs.Count > 0));
        // When the install fires, the slider is full, the text reads 100% and the update UI is
        // hidden.
        Assert.Equal((1f, "100%"), (ui.Find("Slider").GetComponent<Slider>().value, ui.Find("Text").GetComponent<Text>().text));
        Assert.False(ui.gameObject.activeSelf);
        Assert.Equal(apk, File.ReadAllBytes(path));
        // Thirty more frames must not trigger a second install.
        Frames(30);
        Assert.Equal(new[] { path }, installs);
    }

    [Fact]
    public void AppUpdateAsksPermissionUntilGiven()
    {
        using Servers s = Start(26);
        Transform tip = new GameObject("ImportantTip").transform;
        Program.Child(tip, "Text", typeof(Text));
        Program.Child(tip, "sure", typeof(UIMessageButton));
        Resources.Register("Tips/ImportantTip", tip.gameObject);
        int asks = 0;
        // The permission answer is 0 on the first call and 1 after it, so the tip appears once and
        // the install waits for its button.
        AndroidJavaObject.Answer(Java, "Permissons_UnknownSources", _ => ++asks > 1 ? "1" : "0");
        var (_, update, _) = Update(s);
        Assert.True(RunUntil(() => GameObject.Find("ImportantTip(Clone)")));
        Transform shown = GameObject.Find("ImportantTip(Clone)").transform;
        Assert.Contains("【Game】", shown.GetComponentInChildren<Text>().text);
        // After the button, the install must come between frame 19 and frame 21 and must not
        // repeat in the next 30 frames.
        shown.GetComponentInChildren<UIMessageButton>().OnPointerClick(null);
        Frames(19);
        Assert.Empty(installs);
        Frames(2);
        Assert.Single(installs);
        Frames(30);
        Assert.Single(installs);

        // GetSavePath depends on Application.platform: the persistent path by default here,
        // dataPath plus /StreamingAssets/ in the Windows editor, and an empty string on a Linux
        // player.
        Assert.Equal(Application.persistentDataPath, update.GetSavePath());
        Application.platform = RuntimePlatform.WindowsEditor;
        Assert.Equal(Application.dataPath + "/StreamingAssets/", update.GetSavePath());
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.Equal("", update.GetSavePath());
    }

    [Fact]
    public void NoUpdateOffWifiAndDelectDir()
    {
        using Servers s = Start(24);
        // On carrier data the apk must never be requested, so the bounded RunUntil returns false.
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Update(s);
        Assert.False(RunUntil(() => s.Cdn.Requested.Contains("/app.apk"), 1));

        string dir = Path.Combine(Folder, "old");
        Directory.CreateDirectory(Path.Combine(dir, "sub"));
        File.WriteAllText(Path.Combine(dir, "sub", "a"), "a");
        File.WriteAllText(Path.Combine(dir, "b"), "b");
        // DelectDir must empty the directory, nested folders included, but keep the directory
        // itself, or GetFileSystemEntries would throw.
        BigVerssionUpdate.DelectDir(dir);
        Assert.Empty(Directory.GetFileSystemEntries(dir));
    }

    /// <summary>
    /// Resets the static Loaction and CanNotGetLoction, sets the GetLocation permission answer and
    /// the location service state, then adds a new TryGetLocalLoaction to run over the following
    /// frames.
    /// </summary>
    TryGetLocalLoaction Locate(string permission, bool on)
    {
        AndroidJavaObject.Answer(Java, "GetLocation", _ => permission);
        TryGetLocalLoaction.Loaction = "";
        TryGetLocalLoaction.CanNotGetLoction = false;
        Input.location.isEnabledByUser = on;
        Input.location.lastData = new LocationInfo { latitude = 39.9f, longitude = 116.4f };
        return new GameObject("loc").AddComponent<TryGetLocalLoaction>();
    }

    [Fact]
    public void LocationGivesAddress()
    {
        using Servers s = Start(24);
        Locate("1", true);
        Assert.True(RunUntil(() => TryGetLocalLoaction.Loaction != ""));
        // The address is compared as an exact string, including the four-decimal coordinates and
        // the grid part.
        Assert.Equal("lat 39.9060 lng 116.4065,grid 39,116", TryGetLocalLoaction.Loaction);
        Assert.False(TryGetLocalLoaction.CanNotGetLoction);
    }

    [Fact]
    public void LocationOffOrNotAsked()
    {
        using Servers s = Start(24);
        // Three cases. Without permission the service stays Stopped and no failure is flagged.
        // With location disabled by the user, Loaction stays empty and the flag is set. A Failed
        // service status sets the flag as well.
        Locate("0", true);
        Frames(20);
        Assert.Equal((LocationServiceStatus.Stopped, false), (Input.location.status, TryGetLocalLoaction.CanNotGetLoction));
        Locate("1", false);
        Frames(20);
        Assert.Equal(("", true), (TryGetLocalLoaction.Loaction, TryGetLocalLoaction.CanNotGetLoction));
        Locate("1", true);
        Input.location.status = LocationServiceStatus.Failed;
        Frames(20);
        Assert.True(TryGetLocalLoaction.CanNotGetLoction);
    }

    [Fact]
    public void PhoneServicesAndShares()
    {
        // Each answer returns its expected value only when given currentActivity, so the triple
        // below shows all three calls pass that activity.
        AndroidJavaObject activity = new AndroidJavaObject("activity");
        AndroidJavaObject.Answer("com.unity3d.player.UnityPlayer", "currentActivity", _ => activity);
        AndroidJavaObject.Answer(Java, "Init", a => a[0] == activity ? 29 : 0);
        AndroidJavaObject.Answer("com.example.renrerel.Batteryctivity", "MonitorBatteryState", a => a[0] == activity ? "50|100|1" : "");
        AndroidJavaObject.Answer("com.Rendabex.licaidoudizhu.CommonUtil", "CheckDingDing", a => a[0] == activity ? 1 : 0);
        ThirdParty t = ThirdParty.instance;
        Assert.Equal((29, "50|100|1", 1), (t.SDKVersion, t.GetBatteryInfo(), t.CheckDingDing()));

        string shot = Application.persistentDataPath + "/screencapture.png";
        // The image share must print url= ok. Platforms are blanked for the record comparison
        // because arrays in a record compare by reference, and are checked by content on the next
        // line.
        Assert.Contains("url= ok", Console(() => { t.UmengShareImage(); Frames(2); }));
        Assert.Equal(new Social.Share(null, "", shot, "", ""), Social.LastShare with { platforms = null });
        Assert.Equal(new[] { Platform.WEIXIN, Platform.WEIXIN_CIRCLE }, Social.LastShare.platforms);
        File.Delete(shot);
        // In the Windows editor, with dataPath placed under the persistent path, the capture is
        // still expected at the same shot path.
        Application.platform = RuntimePlatform.WindowsEditor;
        Application.dataPath = Application.persistentDataPath + "/Assets";
        Assert.Contains("url= ok", Console(() => { t.UmengShareImage(new[] { Platform.WEIXIN_CIRCLE }); Frames(2); }));
        Assert.Equal(shot, Social.LastShare.imagePath);

        int code = 0;
        t.UmengShareText(new UmengData { part = new[] { Platform.WEIXIN_CIRCLE, Platform.WEIXIN }, text = "hi", title = "T", targeturl = "u", callback = (p, c, e) => code = c });
        // The first listed platform comes first in the share, and the callback must receive code
        // 200.
        Assert.Equal((Platform.WEIXIN_CIRCLE, "hi", "T", "u", 200), (Social.LastShare.platforms[0], Social.LastShare.text, Social.LastShare.title, Social.LastShare.targeturl, code));
        // Shares on WEIXIN; the title is 桌号: plus the first argument, and the text continues with
        // 天天踢 and the second argument.
        t.PicShareFunction("8801", "3 rounds");
        Assert.Equal((Platform.WEIXIN, "桌号:8801"), (Social.LastShare.platforms[0], Social.LastShare.title));
        Assert.Contains("桌号:8801天天踢 3 rounds", Social.LastShare.text);
    }
}
