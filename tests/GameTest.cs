using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine with its own persistent data folder, and leaves no connection behind.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        Application.persistentDataPath = Path.Combine(Folder, "persistent");
        Directory.CreateDirectory(Application.persistentDataPath);
        BDFramework.BDLauncher.LoadDllExtraPath = string.Empty;
        DataListenerServer.DelALLService();
    }

    public virtual void Dispose()
    {
        if (ConnecteManager.socketHelp != null)
        {
            ConnecteManager.socketHelp.Stop();
            ConnecteManager.socketHelp = null;
        }
        EngineHost.Reset();
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }

    protected static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.Frame(deltaTime);
        }
    }

    /// <summary>
    /// Runs frames, letting real time pass for network replies, until done() or the timeout.
    /// </summary>
    protected static bool RunUntil(Func<bool> done, float seconds = 10, float deltaTime = 0.05f)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            if (watch.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            EngineHost.Frame(deltaTime);
            Thread.Sleep(5);
        }
        return true;
    }

    /// <summary>
    /// Every value set from now on under name on the named data service.
    /// </summary>
    protected static List<object> Listen(string service, string name)
    {
        List<object> values = new List<object>();
        DataListenerServer.Create(service).AddListener(name, values.Add);
        return values;
    }

    /// <summary>
    /// What the action writes to the console (where Debug writes).
    /// </summary>
    protected static string Console(Action action)
    {
        TextWriter old = System.Console.Out;
        StringWriter writer = new StringWriter();
        System.Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(old);
        }
        return writer.ToString();
    }
}
