/*
 * A button that forwards pointer down and pointer up to the optional PointDown and PointUp
 * actions, skipping any that are null; card holds a transform passed to the constructor.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine;

public class TTT_BaseCardClickFunction : Button, IPointerClickHandler
{
    public Transform card;
    public Action PointDown;
    public Action PointUp;
    public TTT_BaseCardClickFunction(Transform trans)
    {
        this.card = trans;
    }



    public override void OnPointerDown(PointerEventData eventData)
    {
        if (PointDown != null)
        {
            PointDown();
        }
    }


    public override void OnPointerUp(PointerEventData eventData)
    {
        if (PointUp != null)
        {
            PointUp();
        }
    }
}
