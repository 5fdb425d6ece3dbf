/*
 * Turns a UI button into a press-and-hold voice recorder. A press starts recording only when
 * neither permission query on ThirdParty returns "0"; it then sets mouseDown and remembers the
 * pointer height. A release cancels or finishes the recording, depending on how far the pointer
 * moved up. mouseDown is shared with a coroutine that lights four indicator images in turn while
 * the button is held. The public Action fields let the owner react to start, cancel and end.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class RecordBtnManager : Button, IPointerClickHandler
{
    public Action HideChatPanel;
    public Action ShowRecordingFunction;
    public Action CancelRecordingFunction;

    bool mouseDown;
    Camera canvasCamera;
    Vector3 currentPostion;
    float totalLoactionY;
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (MonoSingleton<ThirdParty>.instance.GetYYPermission() == "0")
            return;
        if (MonoSingleton<ThirdParty>.instance.GetStoragePermission() == "0")
            return;
        Debug.Log("按下鼠标~");
        mouseDown = true;
        totalLoactionY = Input.mousePosition.y;
        MonoSingleton<YaYaRecordManger>.instance.StartReocrd();
        if (ShowRecordingFunction != null)
        {
            ShowRecordingFunction();
        }
        MonoSingleton<SoundManger>.instance.StopAllAudio();

        StartCoroutine(ShowRecordingAnimation());

    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("抬起鼠标~");
        // A release with no accepted press before it, such as after a refused permission, does
        // nothing.
        if (!mouseDown) return;
        mouseDown = false;
        // Screen y grows upward, so a release more than 300 pixels above the press point cancels;
        // any other release finishes.
        if (Input.mousePosition.y - totalLoactionY > 300)
        {
            MonoSingleton<YaYaRecordManger>.instance.StopRecord();
            if (CancelRecordingFunction != null)
            {
                CancelRecordingFunction();
            }
            Debug.Log("取消录制");
        }
        else
        {
            MonoSingleton<YaYaRecordManger>.instance.FinishRecord();
            Debug.Log("结束录制");
        }
        SetAllWhite();
        if (HideChatPanel != null)
        {
            HideChatPanel();
          
        }
        MonoSingleton<SoundManger>.instance.RefuseAllSound();
    }
    public void SetCamera(Camera cam)
    {
        canvasCamera = cam;
    }

    public void RemoveAllFunction()
    {
        HideChatPanel = null;
        ShowRecordingFunction = null;
        CancelRecordingFunction = null;
    }
    IEnumerator ShowRecordingAnimation()
    {
        int greenIndex = 1;
        // The animation runs only under a parent named yuyinPage; the indicators are the children,
        // named 1 to 4, of the second child of its first child.
        if (transform.parent.name != "yuyinPage")
            yield break;
        Transform activeViocePar = transform.parent.GetChild(0).GetChild(1);
        while (mouseDown)
        {
            yield return new WaitForSeconds(.5f);
            activeViocePar.Find(greenIndex.ToString()).GetComponent<Image>().color = Color.green;
            greenIndex++;
            // After the fourth image turns green, the count restarts at 1 and all four turn white
            // again.
            if (greenIndex == 5)
            {
                greenIndex = 1;
                SetAllWhite();
            }

        }
        SetAllWhite();
    }
    void SetAllWhite()
    {
        if (transform.parent.name != "yuyinPage")
            return;
        for (int i = 0; i < 4; i++)
        {
            transform.parent.GetChild(0).GetChild(1).GetChild(i).GetComponent<Image>().color = Color.white;
        }
    }
}
