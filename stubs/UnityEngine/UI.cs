// Stand-in for the Unity engine (not the real engine): the UI components. Nothing is drawn or laid out: the components
// hold their state and do their logic (clicks, toggles, scrolling, clipping).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool interactable { get; set; } = true;
    public virtual bool IsInteractable() => interactable;
    public virtual void OnPointerDown(PointerEventData eventData) { }
    public virtual void OnPointerUp(PointerEventData eventData) { }
    public virtual void OnPointerEnter(PointerEventData eventData) { }
    public virtual void OnPointerExit(PointerEventData eventData) { }
}

public class Button : Selectable, IPointerClickHandler
{
    public class ButtonClickedEvent : UnityEvent { }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (IsActive() && IsInteractable())
            onClick.Invoke();
    }
}

public class Toggle : Selectable, IPointerClickHandler
{
    public class ToggleEvent : UnityEvent<bool> { }

    public ToggleEvent onValueChanged = new ToggleEvent();
    ToggleGroup m_Group;
    bool m_IsOn;

    public ToggleGroup group
    {
        get { return m_Group; }
        set
        {
            m_Group?.toggles.Remove(this);
            m_Group = value;
            value?.toggles.Add(this);
            if (m_IsOn)
                value?.NotifyToggleOn(this);
        }
    }

    // In a group that may not be all off, the last toggle on stays on; turning one on turns the others off.
    public bool isOn
    {
        get { return m_IsOn; }
        set
        {
            if (m_IsOn == value)
                return;
            m_IsOn = value;
            if (m_Group != null && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
            {
                m_IsOn = true;
                m_Group.NotifyToggleOn(this);
            }
            if (m_IsOn == value)
                onValueChanged.Invoke(m_IsOn);
        }
    }

    protected override void OnEnable()
    {
        if (m_Group != null && !m_Group.toggles.Contains(this))
            m_Group.toggles.Add(this);
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (IsActive() && IsInteractable())
            isOn = !isOn;
    }
}

public class ToggleGroup : UIBehaviour
{
    public bool allowSwitchOff;
    internal List<Toggle> toggles = new List<Toggle>();
    public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

    public void NotifyToggleOn(Toggle toggle)
    {
        foreach (var t in toggles.ToArray())
            if (t != toggle)
                t.isOn = false;
    }
}

public class Graphic : UIBehaviour
{
    public virtual Color color { get; set; } = Color.white;
}

public class Text : Graphic
{
    public virtual string text { get; set; } = "";
}

public class Image : Graphic
{
    public Sprite sprite { get; set; }
}

public class Slider : Selectable
{
    float m_Value;
    public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
}

// normalizedPosition (0,1) is the top-left: content.anchoredPosition.y grows from 0 as the view scrolls down.
// onValueChanged is raised on the frame after the content moved.
public class ScrollRect : UIBehaviour
{
    public class ScrollRectEvent : UnityEvent<Vector2> { }

    public RectTransform content, viewport;
    public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    Vector2? m_Prev;

    public Vector2 normalizedPosition
    {
        get
        {
            var h = Hidden();
            return new Vector2(h.x > 0 ? -content.anchoredPosition.x / h.x : 0, h.y > 0 ? 1 - content.anchoredPosition.y / h.y : 0);
        }
        set
        {
            var h = Hidden();
            content.anchoredPosition = new Vector2(-value.x * h.x, (1 - value.y) * h.y);
        }
    }

    Vector2 Hidden()
    {
        var view = (viewport != null ? viewport : (RectTransform)transform).sizeDelta;
        return new Vector2(Mathf.Max(0, content.sizeDelta.x - view.x), Mathf.Max(0, content.sizeDelta.y - view.y));
    }

    void Update()
    {
        var p = content != null ? content.anchoredPosition : Vector2.zero;
        if (m_Prev.HasValue && (p.x != m_Prev.Value.x || p.y != m_Prev.Value.y))
            onValueChanged.Invoke(normalizedPosition);
        m_Prev = p;
    }
}

public class Mask : UIBehaviour { }

public class GridLayoutGroup : UIBehaviour { }

public static class LayoutRebuilder
{
    public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
}

// Every member the CLR bindings look up is declared here (DeclaredOnly). -1 means unset, as in the engine.
public class LayoutElement : UIBehaviour
{
    public virtual bool ignoreLayout { get; set; }
    public virtual float minWidth { get; set; } = -1;
    public virtual float minHeight { get; set; } = -1;
    public virtual float preferredWidth { get; set; } = -1;
    public virtual float preferredHeight { get; set; } = -1;
    public virtual float flexibleWidth { get; set; } = -1;
    public virtual float flexibleHeight { get; set; } = -1;
    public virtual int layoutPriority { get; set; } = 1;

    // The element's sizes are its own settings: there is nothing to compute.
    public virtual void CalculateLayoutInputHorizontal() { }
    public virtual void CalculateLayoutInputVertical() { }
}

// The vertices of a mesh for a mesh effect to change.
public class VertexHelper : IDisposable
{
    readonly List<Vector3> verts;

    public VertexHelper(Mesh m) => verts = m.vertices.ToList();
    public int currentVertCount => verts.Count;
    public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex.position = verts[i];
    public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex.position;
    public void FillMesh(Mesh mesh) => mesh.vertices = verts.ToArray();
    public void Dispose() { }
}

// As in the engine, an effect is a subclass overriding ModifyMesh(VertexHelper); ModifyMesh(Mesh) runs it on a mesh.
public abstract class BaseMeshEffect : UIBehaviour
{
    public virtual void ModifyMesh(Mesh mesh)
    {
        using (var vh = new VertexHelper(mesh))
        {
            ModifyMesh(vh);
            vh.FillMesh(mesh);
        }
    }

    public abstract void ModifyMesh(VertexHelper vh);
}

public interface IClipper { void PerformClipping(); }

public class ClipperRegistry
{
    static ClipperRegistry s_Instance;
    readonly List<IClipper> m_Clippers = new List<IClipper>();

    public static ClipperRegistry instance => s_Instance ?? (s_Instance = new ClipperRegistry());
    internal static void Reset() => s_Instance = null;
    public void Cull() => m_Clippers.ToList().ForEach(c => c.PerformClipping());
    public static void Unregister(IClipper c) => instance.m_Clippers.Remove(c);

    public static void Register(IClipper c)
    {
        if (c != null && !instance.m_Clippers.Contains(c))
            instance.m_Clippers.Add(c);
    }
}

public static class Clipping
{
    // The intersection of the masks' rects; validRect is false when there is no mask or nothing is left.
    public static Rect FindCullAndClipWorldRect(List<RectMask2D> rectMaskParents, out bool validRect)
    {
        float xMin = float.MinValue, yMin = float.MinValue, xMax = float.MaxValue, yMax = float.MaxValue;
        foreach (var r in rectMaskParents.Select(m => m.canvasRect))
        {
            xMin = Math.Max(xMin, r.xMin);
            yMin = Math.Max(yMin, r.yMin);
            xMax = Math.Min(xMax, r.xMax);
            yMax = Math.Min(yMax, r.yMax);
        }
        validRect = rectMaskParents.Count > 0 && xMax > xMin && yMax > yMin;
        return validRect ? new Rect(xMin, yMin, xMax - xMin, yMax - yMin) : new Rect();
    }
}

// A clipper while enabled; clipping finds its rect within the masks above it (nothing is drawn to clip).
public class RectMask2D : UIBehaviour, IClipper
{
    Rect m_ClipRect;
    bool m_ValidRect;

    public Rect canvasRect
    {
        get
        {
            var s = ((RectTransform)transform).sizeDelta;
            return new Rect(transform.position.x - s.x / 2, transform.position.y - s.y / 2, s.x, s.y);
        }
    }

    protected override void OnEnable() => ClipperRegistry.Register(this);
    protected override void OnDisable() => ClipperRegistry.Unregister(this);

    public virtual void PerformClipping()
    {
        var masks = new List<RectMask2D>();
        for (var t = transform; t != null; t = t.parent)
            masks.AddRange(t.GetComponents<RectMask2D>().Where(m => m.isActiveAndEnabled));
        m_ClipRect = Clipping.FindCullAndClipWorldRect(masks, out m_ValidRect);
    }
}
