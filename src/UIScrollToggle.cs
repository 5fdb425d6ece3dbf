/*
 * Manages a scrollable list of UIMessageToggle items. Awake finds the ScrollRect, the ToggleGroup
 * and GridLayoutGroup on its content, and a child Mask; AddToggle and ResetPos need those
 * references set first. AddToggle clones the prefab under the grid, records it, sets its state and
 * joins it to the group. RemoveToggle destroys one toggle and drops it from the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(ScrollRect))]
public class UIScrollToggle : MonoBehaviour
{
    public UIMessageToggle toggle_prefab;
    [HideInInspector]
    public ScrollRect rect;
    [HideInInspector]
    public Mask mask;
    [HideInInspector]
    public ToggleGroup toggleGroup;
    [HideInInspector]
    public GridLayoutGroup grid;
    [HideInInspector]
    public List<UIMessageToggle> toggles = new List<UIMessageToggle>();

    void Awake()
    {
        rect = GetComponent<ScrollRect>();
        toggleGroup = rect.content.GetComponent<ToggleGroup>();
        // grid is the parent for new toggles, so the content must carry a GridLayoutGroup.
        grid = rect.content.GetComponent<GridLayoutGroup>();
        mask = GetComponentInChildren<Mask>();
    }


    /// <summary>
    /// 添加item
    /// </summary>
    /// <param name="_Name"></param>
    /// <param name="isOn"></param>
    public void AddToggle(string _Name,bool isOn = false)
    {
        GameObject tmpGo = GameObject.Instantiate(toggle_prefab.gameObject);
        tmpGo.name = _Name;
        // The clone is parented after instantiation, so the grid then arranges it with the others.
        tmpGo.transform.SetParent(grid.transform);
        UIMessageToggle tmpToggle = tmpGo.GetComponent<UIMessageToggle>();
        toggles.Add(tmpToggle);
        tmpToggle.isOn = isOn;
        // Joining the group makes the toggles mutually exclusive under the group's rules.
        tmpToggle.group = toggleGroup;
    }

    /// <summary>
    /// 重置位置
    /// </summary>
    public void ResetPos()
    {
        StartCoroutine(WaitforSetPos());
    }

    IEnumerator WaitforSetPos()
    {
        // Waiting until the end of the frame lets the grid lay out items added this frame before
        // the scroll position is set.
        yield return new WaitForEndOfFrame();
        // (0, 1) is the left edge and top of the scroll range.
        rect.normalizedPosition = new Vector2(0, 1);
    }

    /// <summary>
    /// 移除Toggle
    /// </summary>
    /// <param name="_Toggle"></param>
    public void RemoveToggle(UIMessageToggle _Toggle)
    {
        // Destroy is deferred to the end of the frame, while removal from the list happens at
        // once.
        GameObject.Destroy(_Toggle.gameObject);
        toggles.Remove(_Toggle);
    }
}
