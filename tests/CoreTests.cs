/*
 * Checks three core helpers. BDebug writes to the console only while IsLog is set, and a frame
 * runs after each change before output is checked. FileHelper's writes make any missing folders
 * first. A MonoSingleton's instance is the object already in the scene, or else a new object named
 * after the type and set up by its init.
 */
using System.IO;
using BDFramework;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void BDebugLogsOnlyWhileIsLog()
    {
        BDebug debug = new GameObject("BDebug").AddComponent<BDebug>();
        Assert.Equal(string.Empty, Console(() => BDebug.Log("hidden")));
        debug.IsLog = true;
        Frames(1);
        string log = Console(() =>
        {
            BDebug.Log("plain");
            // The second argument wraps the text in a rich-text color tag.
            BDebug.Log("coloured", "red");
            BDebug.LogFormat("{0}+{1}", 1, 2);
            BDebug.LogError("bad");
        });
        Assert.Contains("plain", log);
        Assert.Contains("<color=red>coloured</color>", log);
        Assert.Contains("1+2", log);
        Assert.Contains("bad", log);
        debug.IsLog = false;
        Frames(1);
        Assert.Equal(string.Empty, Console(() => BDebug.Log("hidden")));
    }

    [Fact]
    public void FileHelperMakesTheFoldersFirst()
    {
        string folder = Path.Combine(Folder, "a", "b");
        FileHelper.WriteAllBytes(Path.Combine(folder, "x.bin"), new byte[] { 1, 2 });
        FileHelper.WriteAllText(Path.Combine(folder, "c", "x.txt"), "text");
        FileHelper.WriteAllLines(Path.Combine(folder, "d", "x.csv"), new[] { "1,2", "3,4" });
        Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes(Path.Combine(folder, "x.bin")));
        Assert.Equal("text", File.ReadAllText(Path.Combine(folder, "c", "x.txt")));
        Assert.Equal(new[] { "1,2", "3,4" }, File.ReadAllLines(Path.Combine(folder, "d", "x.csv")));
    }

    [Fact]
    public void MonoSingletonIsTheSceneInstanceOrANewOneWithInit()
    {
        ProjectSetting setting = new GameObject("ProjectSetting").AddComponent<ProjectSetting>();
        Assert.Same(setting, ProjectSetting.instance);

        // The Java Init call is answered with 28, which the new ThirdParty keeps as SDKVersion; a
        // second read of instance gives the same object.
        AndroidJavaObject.Answer("com.example.renrerel.UpdateVersion", "Init", args => 28);
        ThirdParty created = ThirdParty.instance;
        Assert.Equal("Singleton of ThirdParty", created.gameObject.name);
        Assert.Equal(28, created.SDKVersion);
        Assert.Same(created, ThirdParty.instance);
    }
}
