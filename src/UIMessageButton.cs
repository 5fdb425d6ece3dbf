/*
 * A button with two callback registries: OnMessageClick delegates, each stored with a message
 * object it is called with, and plain actions. On an interactable click it runs the base click
 * handling, then every message callback, then every action, in that order. Duplicate registrations
 * are ignored, and destroying the button drops all callbacks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIMessageButton : Button
{
    /// <summary>
    /// 点击回调函数Dic
    /// </summary>
    public Dictionary<OnMessageClick, object> OnClickEvts = new Dictionary<OnMessageClick, object>();

    public List<Action> actionslist = new List<Action>();

    /// <summary>
    /// 添加点击回调函数
    /// </summary>
    /// <param name="Evt"></param>
    /// <param name="_Message"></param>
    public void AddClickEvent(OnMessageClick Evt, object _Message = null)
    {
        // A delegate that is already registered keeps its first message, and the new message is
        // discarded.
        if (OnClickEvts.ContainsKey(Evt))
        {
            return;
        }

        OnClickEvts.Add(Evt, _Message);
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (interactable)
        {
            base.OnPointerClick(eventData);
            // Iterates a copy of the keys, so callbacks may add or remove entries without breaking
            // enumeration. One removed by an earlier callback is skipped.
            List<OnMessageClick> List_evt = new List<OnMessageClick>(OnClickEvts.Keys);
            for (int i = 0; i < List_evt.Count; i++)
            {
                // The key is checked again because an earlier callback in this loop may have
                // removed it.
                if (OnClickEvts.ContainsKey(List_evt[i]))
                    List_evt[i](OnClickEvts[List_evt[i]]);
            }

            for (int i = 0; i < actionslist.Count; i++)
            {
                actionslist[i]();
            }
        }
    }


    /// <summary>
    /// Delegates compare equal when their target and method match, so re-adding the same method on
    /// the same object is ignored.
    /// </summary>
    public void AddClickEvent(System.Action checkItem)
    {
        if (actionslist.Contains(checkItem))
        {
            return;
        }
        actionslist.Add(checkItem);
    }


    public void RemoveClickEvents()
    {
        OnClickEvts.Clear();
        actionslist.Clear();
    }




    public void RemoveClickEvent(OnMessageClick evt)
    {
        if (OnClickEvts.ContainsKey(evt))
        {
            OnClickEvts.Remove(evt);
        }
    }

    /// <summary>
    /// Removal uses the same delegate equality, so a new delegate for the same method and target
    /// removes the stored one.
    /// </summary>
    public void RemoveClickEvent(System.Action evt)
    {
        if (actionslist.Contains(evt))
        {
            actionslist.Remove(evt);
        }
    }

    protected override void OnDestroy()
    {
        // Clears both registries before the base teardown runs.
        RemoveClickEvents();
        base.OnDestroy();
    }
}
