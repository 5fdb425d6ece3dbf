/*
 * A vertical slider handle. While it is pressed, each frame moves it by the mouse's vertical
 * travel since the press, clamped to -130..130 local units, and reports the position to CallBack
 * as a 0..1 fraction. On release, the y reached becomes the base for the next drag. ResetInfo,
 * also run by Init, returns the handle to the bottom.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class TTT_SpecialAddBisePanel_slideBtn_Manager : Button, IPointerClickHandler
{
    private bool mouseDown = false;
    private float totalLoactionY;
    private Camera canvasCamera;
    private Vector3 currentPostion;
    public Action<float> CallBack ;
    public override void OnPointerDown(PointerEventData eventData)
    {
        mouseDown = true;
        currentPostion = Input.mousePosition;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (!mouseDown)
            return;
        mouseDown = false;
        totalLoactionY = transform.localPosition.y;
    }

    public void Init()
    {
        ResetInfo();
    }

    void Update()
    {
        if (mouseDown)
        {
            SetTotalLoaction();
            if (CallBack != null)
            {
                CallBack(GetTotalLocation());
            }
        }
    }

    public void ResetInfo()
    {
        this.transform.localPosition = new Vector3(0, -130, 0);
        this.totalLoactionY = -130;
    }

    private void SetTotalLoaction()
    {
        // The pixel delta is added as local units; example: base -130 and a 200-pixel move up
        // gives 70.
        float temp = totalLoactionY + Input.mousePosition.y - currentPostion.y;
        if (temp >= 130)
        {
            temp = 130;
        }
        else if (temp <= -130)
        {
            temp = -130;
        }
        transform.localPosition = new Vector3(0, temp, 0);
    }


    private float GetTotalLocation()
    {
        // Maps -130 to 0, 0 to 0.5 and 130 to 1.
        return (transform.localPosition.y + 130) / 260f;
    }

}
