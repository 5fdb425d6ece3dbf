// Stand-in for the Unity engine (not the real engine): objects, components, game objects, transforms, coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    string m_Name = "";
    internal bool destroyed;

    public string name
    {
        get { return this is Component c && c.gameObject != null ? c.gameObject.name : m_Name; }
        set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else m_Name = value; }
    }

    internal Object Copy()
    {
        var copy = (Object)MemberwiseClone();
        copy.destroyed = false;
        return copy;
    }

    internal virtual Object CloneAsset() => Copy();
    public override string ToString() => name + " (" + GetType().FullName + ")";
    public override bool Equals(object other) => base.Equals(other);
    public override int GetHashCode() => base.GetHashCode();

    // A destroyed object compares equal to null and is false, as in the engine.
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static void Destroy(Object obj) => Destroy(obj, 0f);

    // Takes effect at the end of the frame in which Time.time reaches now + t.
    public static void Destroy(Object obj, float t)
    {
        if (obj)
            EngineHost.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
    }

    public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.Clone(original, parent);
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

    // The first object of the type on an active game object of the scene (assets excluded).
    public static Object FindObjectOfType(Type type)
    {
        foreach (var go in EngineHost.Snapshot().Where(g => g.activeInHierarchy))
        {
            if (type.IsInstanceOfType(go))
                return go;
            var c = go.components.ToArray().FirstOrDefault(type.IsInstanceOfType);
            if (c != null)
                return c;
        }
        return null;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
}

public class Behaviour : Component
{
    bool m_Enabled = true;
    internal bool awoken, started;

    public bool enabled
    {
        get { return m_Enabled; }
        set
        {
            if (m_Enabled == value)
                return;
            m_Enabled = value;
            if (awoken && gameObject.activeInHierarchy)
                EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
        }
    }

    public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    // Runs the routine up to its first yield at once.
    public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine);

    // Stops the coroutine started with this very enumerator, if any.
    public void StopCoroutine(IEnumerator routine)
    {
        foreach (var c in EngineHost.routines)
            c.done |= ReferenceEquals(c.owner, this) && ReferenceEquals(c.root, routine);
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
            routine.done = true;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool inScene, self = true;

    public GameObject() : this("New Game Object") { }

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        // Every game object gets a RectTransform here, unlike Unity, where a game object made with
        // new GameObject has a plain Transform and only UI objects carry a RectTransform.
        transform = new RectTransform { gameObject = this };
        this.components.Add(transform);
        inScene = true;
        lock (EngineHost.scene)
            EngineHost.scene.Add(this);
        foreach (var t in components)
            AddComponent(t);
    }

    public Transform transform { get; private set; }
    public GameObject gameObject => this;
    public bool activeSelf => self;
    public bool activeInHierarchy => inScene && self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (self == value)
            return;
        bool was = activeInHierarchy;
        self = value;
        if (was != activeInHierarchy)
            EngineHost.Activate(this, !was);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        if (!includeInactive && !activeInHierarchy)
            return default(T);
        T found = GetComponent<T>();
        for (int i = 0; i < transform.children.Count && found == null; i++)
            found = transform.children[i].gameObject.GetComponentInChildren<T>(includeInactive);
        return found;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type componentType) => EngineHost.Add(this, componentType);

    // An active game object of the scene by name, or by path "a/b" (a anywhere, "/a/b" a root).
    public static GameObject Find(string name)
    {
        var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (var go in EngineHost.Snapshot())
        {
            if (go.name != parts[0] || !go.activeInHierarchy || name.StartsWith("/") && go.transform.parent != null)
                continue;
            var t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
            if (t != null && t.gameObject.activeInHierarchy)
                return t.gameObject;
        }
        return null;
    }
}

// Positions are plain offsets: position = parent position + localPosition (no rotation or scale).
public class Transform : Component
{
    internal Transform m_Parent;
    internal List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    /// <summary>
    /// Stored and read back exactly as set here, unlike Unity, which turns the angles into a
    /// rotation and reads back values normalised to 0 to 360 degrees (set -90, read 270).
    /// </summary>
    public Vector3 localEulerAngles { get; set; }

    public Vector3 position
    {
        get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
        set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
    }

    public Transform parent
    {
        get { return m_Parent; }
        set { SetParent(value); }
    }

    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform p) => SetParent(p, true);

    public void SetParent(Transform p, bool worldPositionStays)
    {
        bool was = gameObject.activeInHierarchy;
        var world = position;
        m_Parent?.children.Remove(this);
        m_Parent = p;
        p?.children.Add(this);
        if (worldPositionStays)
            position = world;
        if (was != gameObject.activeInHierarchy)
            EngineHost.Activate(gameObject, !was);
    }

    public void SetAsLastSibling()
    {
        // A root transform has no parent here, so the call does nothing for it, unlike Unity,
        // which moves a root object to the end of the scene's root order.
        m_Parent?.children.Remove(this);
        m_Parent?.children.Add(this);
    }

    // A child by name or by path "a/b", inactive ones included.
    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
        {
            t = t.children.Find(c => c.name == part);
            if (t == null)
                return null;
        }
        return t;
    }
}

// Anchors and pivot sit at the centre: anchoredPosition is localPosition's x and y.
public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; }

    public Vector2 anchoredPosition
    {
        get { return localPosition; }
        set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;

    public RequireComponent(Type requiredComponent)
    {
        m_Type0 = requiredComponent;
    }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

public sealed class HideInInspector : Attribute { }

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal int frame;
    internal float since;
    internal bool done;
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public class AsyncOperation : YieldInstruction
{
    /// <summary>
    /// Always done in this stub, so a coroutine that yields an operation resumes on the next frame;
    /// in Unity an operation reports done only once its work has finished.
    /// </summary>
    public virtual bool isDone => true;
}
