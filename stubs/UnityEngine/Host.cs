// Stand-in for the Unity engine (not the real engine): the frame loop a host drives, lifecycle messages, coroutines,
// Instantiate/Destroy, Time, Debug and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine;

public static class EngineHost
{
    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal static readonly List<Coroutine> routines = new List<Coroutine>();
    internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
    internal static readonly List<string> captures = new List<string>();
    static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static bool quitRaised;

    // Set by Application.Quit(): the host ends its loop.
    public static bool QuitRequested { get; internal set; }

    // One frame: Start, Update, OnGUI (twice: the layout and repaint events), coroutines, then the end of the frame.
    public static void Frame(float deltaTime)
    {
        Time.frameCount++;
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        Input.BeginFrame();
        foreach (var b in Behaviours())
        {
            if (b.started || !Live(b))
                continue;
            b.started = true;
            if (Call(b, "Start") is IEnumerator routine)
                StartRoutine((MonoBehaviour)b, routine);
        }
        // Only Update and OnGUI are sent; Unity also sends FixedUpdate and LateUpdate, and resumes
        // coroutines after Update but before LateUpdate and OnGUI, while here they resume after
        // both OnGUI passes.
        foreach (var message in new[] { "Update", "OnGUI", "OnGUI" })
            foreach (var b in Behaviours())
                if (b.started && Live(b))
                    Call(b, message);
        foreach (var c in routines.ToArray())
            if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c))
                Step(c);
        foreach (var c in routines.ToArray())
            if (!c.done && c.wait is WaitForEndOfFrame)
                Step(c);
        foreach (var d in destroys.ToArray())
        {
            if (d.Value > Time.time)
                continue;
            destroys.Remove(d);
            Kill(d.Key);
        }
        captures.ForEach(ScreenCapture.Write);
        captures.Clear();
        if (QuitRequested && !quitRaised)
        {
            quitRaised = true;
            Behaviours().ForEach(b => Call(b, "OnApplicationQuit"));
        }
        routines.RemoveAll(c => c.done);
        Input.EndFrame();
    }

    public static void RaisePause(bool pause) => Behaviours().ForEach(b => Call(b, "OnApplicationPause", pause));
    public static void RaiseFocus(bool focus) => Behaviours().ForEach(b => Call(b, "OnApplicationFocus", focus));

    // A fresh engine: every object gone without callbacks, time, input, prefs, resources and settings as new.
    public static void Reset()
    {
        foreach (var go in Snapshot())
            Gone(go);
        lock (scene)
            scene.Clear();
        routines.Clear();
        destroys.Clear();
        captures.Clear();
        QuitRequested = quitRaised = false;
        Time.time = Time.deltaTime = 0;
        Time.frameCount = 0;
        Application.Reset();
        Input.Reset();
        PlayerPrefs.Reset();
        Resources.Reset();
        AndroidJavaObject.Reset();
        Screen.orientation = ScreenOrientation.Portrait;
        RenderTexture.active = null;
        ClipperRegistry.Reset();
    }

    internal static void Gone(Object o)
    {
        o.destroyed = true;
        if (o is GameObject go)
        {
            go.components.ForEach(c => c.destroyed = true);
            go.transform.children.ForEach(t => Gone(t.gameObject));
        }
    }

    internal static GameObject[] Snapshot()
    {
        lock (scene)
            return scene.ToArray();
    }

    static List<Behaviour> Behaviours() => Snapshot().Where(go => go.activeInHierarchy)
        .SelectMany(go => go.components.OfType<Behaviour>().ToArray()).Where(b => b.awoken).ToList();

    static bool Live(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

    // The message is the first method of that name found on the class or its bases, private ones included.
    internal static object Call(Component target, string message, params object[] args)
    {
        var key = new KeyValuePair<Type, string>(target.GetType(), message);
        if (!methods.TryGetValue(key, out var m))
        {
            for (var t = key.Key; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(All).FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= args.Length);
            methods[key] = m;
        }
        try
        {
            return m?.Invoke(target, args.Take(m.GetParameters().Length).ToArray());
        }
        catch (Exception e)
        {
            Debug.LogError(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            return null;
        }
    }

    internal static Component Add(GameObject go, Type type)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (go.GetComponent(r.m_Type0) == null)
                Add(go, r.m_Type0);
        // The fewest-parameter constructor with default arguments (components may lack a parameterless one).
        var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(k => k.GetParameters().Length).First();
        var c = (Component)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
        // As the engine's serializer does, inspector fields are never null: strings, lists, events, offsets.
        for (var t = type; t != null; t = t.BaseType)
        {
            foreach (var f in t.GetFields(All))
            {
                var ft = f.FieldType;
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null && (ft == typeof(string) || ft == typeof(RectOffset)
                    || typeof(UnityEventBase).IsAssignableFrom(ft) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(c, ft == typeof(string) ? "" : Activator.CreateInstance(ft));
            }
        }
        c.gameObject = go;
        go.components.Add(c);
        if (c is Behaviour b && go.activeInHierarchy)
            Wake(b);
        return c;
    }

    static void Wake(Behaviour b)
    {
        b.awoken = true;
        Call(b, "Awake");
        if (b.enabled && !b.destroyed)
            Call(b, "OnEnable");
    }

    // The game object became active (on) or inactive in the hierarchy: Awake/OnEnable or OnDisable below it.
    internal static void Activate(GameObject go, bool on)
    {
        foreach (var b in go.components.OfType<Behaviour>().ToArray())
        {
            if (on && !b.awoken)
                Wake(b);
            else if (b.awoken && b.enabled)
                Call(b, on ? "OnEnable" : "OnDisable");
            if (!on)
                StopAll(b);
        }
        foreach (var t in go.transform.children.ToArray())
            if (t.gameObject.activeSelf)
                Activate(t.gameObject, on);
    }

    static void StopAll(Behaviour b) => routines.ForEach(c => c.done |= ReferenceEquals(c.owner, b));

    internal static void Kill(Object o)
    {
        // Destroying a Transform is ignored without a word here; Unity refuses it too but logs an
        // error.
        if (!o || o is Transform)
            return;
        if (o is GameObject go)
        {
            foreach (var t in go.transform.children.ToArray())
                Kill(t.gameObject);
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
                Drop(c, active);
            go.transform.m_Parent?.children.Remove(go.transform);
            lock (scene)
                scene.Remove(go);
        }
        else if (o is Component comp)
        {
            comp.gameObject.components.Remove(comp);
            Drop(comp, comp.gameObject.activeInHierarchy);
        }
        o.destroyed = true;
    }

    static void Drop(Component c, bool active)
    {
        if (c is Behaviour b && b.awoken)
        {
            if (active && b.enabled)
                Call(b, "OnDisable");
            Call(b, "OnDestroy");
            StopAll(b);
        }
        c.destroyed = true;
    }

    // Instantiate: clones the whole hierarchy; references inside it point at the clones, events are new and
    // empty, delegates null, collections new (empty when they hold delegates), other fields copied.
    internal static Object Clone(Object original, Transform parent)
    {
        var root = original as GameObject ?? (original as Component)?.gameObject;
        if (root == null)
            return original.CloneAsset();
        var gos = new List<GameObject>();
        Collect(root, gos);
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        foreach (var go in gos)
        {
            map[go] = go.Copy();
            go.components.ForEach(c => map[c] = c.Copy());
        }
        foreach (var copy in map.Values.ToArray())
        {
            for (var t = copy.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(All))
                {
                    var v = f.FieldType.IsValueType ? null : f.GetValue(copy);
                    if (v != null)
                        f.SetValue(copy, CopyValue(v, map));
                }
            }
            if (copy is Behaviour b)
                b.awoken = b.started = false;
        }
        var clone = (GameObject)map[root];
        clone.name = root.name + "(Clone)";
        clone.transform.m_Parent = parent;
        parent?.children.Add(clone.transform);
        foreach (var go in gos)
        {
            ((GameObject)map[go]).inScene = true;
            lock (scene)
                scene.Add((GameObject)map[go]);
        }
        if (clone.activeInHierarchy)
            Activate(clone, true);
        return (Object)map[original];
    }

    static void Collect(GameObject go, List<GameObject> list)
    {
        list.Add(go);
        go.transform.children.ForEach(t => Collect(t.gameObject, list));
    }

    static object CopyValue(object v, Dictionary<object, object> map)
    {
        var type = v.GetType();
        if (map.TryGetValue(v, out var mapped))
            return mapped;
        if (v is Delegate)
            return null;
        if (v is UnityEventBase)
            return Activator.CreateInstance(type);
        if (!(v is IList && !(v is Array) || v is IDictionary) || type.GetConstructor(Type.EmptyTypes) == null)
            return v;
        var copy = Activator.CreateInstance(type);
        if (type.GetGenericArguments().Any(typeof(Delegate).IsAssignableFrom))
            return copy;
        if (v is IDictionary d)
            foreach (DictionaryEntry e in d)
                ((IDictionary)copy)[CopyValue(e.Key, map)] = e.Value == null ? null : CopyValue(e.Value, map);
        else
            foreach (var x in (IList)v)
                ((IList)copy).Add(x == null ? null : CopyValue(x, map));
        return copy;
    }

    internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (!Alive(owner))
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner, root = routine };
        c.stack.Push(routine);
        routines.Add(c);
        Step(c);
        return c;
    }

    static bool Alive(MonoBehaviour b) => b && b.gameObject != null && b.gameObject.activeInHierarchy;

    // Runs the coroutine to its next yield; a nested IEnumerator runs inside it.
    static void Step(Coroutine c)
    {
        c.done |= !Alive(c.owner);
        while (!c.done)
        {
            var top = c.stack.Peek();
            try
            {
                if (!top.MoveNext())
                {
                    c.stack.Pop();
                    c.done = c.stack.Count == 0;
                    continue;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.done = true;
                return;
            }
            if (top.Current is IEnumerator nested)
            {
                c.stack.Push(nested);
                continue;
            }
            c.wait = top.Current;
            c.frame = Time.frameCount;
            c.since = Time.time;
            return;
        }
    }

    // Every yield waits for a later frame; WaitForSeconds by frame time, WWW and operations until done.
    static bool Ready(Coroutine c)
    {
        if (c.frame >= Time.frameCount)
            return false;
        switch (c.wait)
        {
            case WaitForSeconds s:
                return Time.time >= c.since + s.seconds;
            case WWW www:
                return www.isDone;
            case AsyncOperation op:
                return op.isDone;
            case Coroutine other:
                return other.done;
            default:
                return true;
        }
    }
}

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static int frameCount { get; internal set; }
}

// Each call writes one line to the console.
public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
    public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
    /// <summary>
    /// Errors and warnings go to standard output as prefixed text with no stack trace, unlike
    /// Unity, whose console keeps the log type and a stack trace for each entry.
    /// </summary>
    public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
    public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
}

public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

// Settings of the device and build; the host may set each one.
public static class Application
{
    public static RuntimePlatform platform;
    public static string persistentDataPath, dataPath, version, productName;
    public static NetworkReachability internetReachability;
    public static bool runInBackground;

    static Application() => Reset();

    internal static void Reset()
    {
        // Platform and paths are plain settable fields reset to these defaults, where Unity
        // reports the running device's platform and its own data folders as read-only values.
        platform = RuntimePlatform.Android;
        persistentDataPath = Path.Combine(Path.GetTempPath(), "game", "persistent");
        dataPath = Path.Combine(Path.GetTempPath(), "game", "data");
        internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        version = "1.0";
        productName = "Game";
        runInBackground = false;
    }

    // OnApplicationQuit reaches the active behaviours at the end of the frame; the host then stops.
    public static void Quit() => EngineHost.QuitRequested = true;
}
