// Stand-in for the Unity engine (not the real engine): the phone as the host sets it (input, touches, location,
// the Java side's answers), PlayerPrefs in memory and the built game's Resources.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode { None = 0, Escape = 27 }

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
    public int fingerId { get; set; }
}

public static class Input
{
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
    static Touch[] touchList = new Touch[0];

    public static Vector3 acceleration { get; set; }
    public static Vector3 mousePosition { get; set; }
    public static LocationService location { get; private set; } = new LocationService();
    public static int touchCount => touchList.Length;
    public static Touch GetTouch(int index) => touchList[index];
    public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    // Held until released: GetKey only.
    public static void SetKey(KeyCode key, bool isHeld)
    {
        if (isHeld)
            held.Add(key);
        else
            held.Remove(key);
    }

    // A press in the next frame: GetKeyDown and GetKey are true during that frame only.
    public static void PressKey(KeyCode key) => pressed.Add(key);

    public static void SetTouches(params Touch[] touches) => touchList = touches ?? new Touch[0];

    internal static void BeginFrame()
    {
        down.UnionWith(pressed);
        pressed.Clear();
    }

    internal static void EndFrame() => down.Clear();

    internal static void Reset()
    {
        held.Clear();
        down.Clear();
        pressed.Clear();
        touchList = new Touch[0];
        acceleration = mousePosition = Vector3.zero;
        location = new LocationService();
    }
}

public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

public struct LocationInfo
{
    public float latitude, longitude, altitude, horizontalAccuracy, verticalAccuracy;
    public double timestamp;
}

// The host sets whether the user allows location, the status and the last fix.
public class LocationService
{
    public bool isEnabledByUser { get; set; }
    public LocationServiceStatus status { get; set; }
    public LocationInfo lastData { get; set; }

    /// <summary>
    /// The status becomes Running or Failed at once here, whereas Unity's location service reports
    /// Initializing first and reaches Running later.
    /// </summary>
    public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) => status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
    public void Stop() => status = LocationServiceStatus.Stopped;
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

    public static string GetString(string key) => GetString(key, "");
    public static string GetString(string key, string defaultValue) => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static int GetInt(string key) => GetInt(key, 0);
    public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static bool HasKey(string key) => prefs.ContainsKey(key);
    internal static void Reset() => prefs.Clear();
}

// The built game's resources, registered by the host. A registered game object is an asset, out of the scene.
public static class Resources
{
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

    public static void Register(string path, Object asset)
    {
        assets[path] = asset;
        if (asset is GameObject go)
            TakeOut(go);
    }

    static void TakeOut(GameObject go)
    {
        go.inScene = false;
        lock (EngineHost.scene)
            EngineHost.scene.Remove(go);
        go.transform.children.ForEach(t => TakeOut(t.gameObject));
    }

    public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? a as T : null;

    internal static void Reset()
    {
        foreach (var a in assets.Values)
            EngineHost.Gone(a);
        assets.Clear();
    }
}

// The phone's Java side: answers the host registers by class name and method (or static field) name.
public class AndroidJavaObject : IDisposable
{
    static readonly Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>();
    readonly string className;

    /// <summary>
    /// The arguments are dropped and no Java object is made; calls reach only the answers
    /// registered for the class name, whereas Unity builds the Java object through JNI.
    /// </summary>
    public AndroidJavaObject(string className, params object[] args)
    {
        this.className = className;
    }

    public static void Answer(string className, string method, Func<object[], object> answer) => answers[className + "." + method] = answer;

    internal static void Reset() => answers.Clear();
    public void Call(string methodName, params object[] args) => Ask(methodName, args);
    public T Call<T>(string methodName, params object[] args) => Cast<T>(Ask(methodName, args));
    public T CallStatic<T>(string methodName, params object[] args) => Cast<T>(Ask(methodName, args));
    public T GetStatic<T>(string fieldName) => Cast<T>(Ask(fieldName, new object[0]));

    object Ask(string member, object[] args)
    {
        if (answers.TryGetValue(className + "." + member, out var answer))
            return answer(args);
        // A member with no answer is logged and gives null or the type's default, where Unity
        // throws a Java exception for an unknown method or field.
        Debug.Log("AndroidJavaObject " + className + "." + member + ": no answer");
        return null;
    }

    static T Cast<T>(object v) => v is T t ? t : v == null ? default(T) : (T)Convert.ChangeType(v, typeof(T));

    public void Dispose() { }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) : base(className) { }
}
