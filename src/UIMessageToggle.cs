/*
 * A toggle that, after the base click handling, calls every registered OnValueChange delegate with
 * one shared message. Each AddSelectEvent call replaces that message for all delegates, and
 * duplicates are allowed. Destroying the toggle clears the list and the message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UIMessageToggle : Toggle
{
    /// <summary>
    /// 点击事件
    /// </summary>
    public List<OnValueChange> OnValueChangeEvts = new List<OnValueChange>();
    private object m_message;

    public void AddSelectEvent(OnValueChange Evt,object _Message)
    {
        // Overwrites the message, so earlier delegates also receive this one from then on.
        m_message = _Message;
        OnValueChangeEvts.Add(Evt);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        for (int i = 0; i < OnValueChangeEvts.Count; i++)
        {
            OnValueChangeEvts[i](m_message);
        }
    }

    public void RemoveClickEvents()
    {
        m_message = null;
        OnValueChangeEvts.Clear();
    }

    protected override void OnDestroy()
    {
        RemoveClickEvents();
        base.OnDestroy();
    }
}
