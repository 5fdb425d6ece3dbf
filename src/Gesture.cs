/*
 * Scales the attached object with a two-finger pinch. Each frame the change in finger distance,
 * divided by 100, is added to every axis of localScale; fingers going from 200 to 250 pixels apart
 * add 0.5, turning scale 1 into 1.5.
 */
using UnityEngine;

public class Gesture:MonoBehaviour
{
    /// <summary>
    /// First finger's touch from the previous two-finger frame, the base for the distance change.
    /// </summary>
    private Touch oldTouch1;  //位置-起始位置
    private Touch oldTouch2;  //位置-结束位置
    private Vector3 currentPostion;  //起始点位置
    bool isSingleRunning = false;  //判断是否是点击或是滑动
    float totalLoactionY = 0f;   //滑动摄像机Y轴
    float totalLoactionX = 0f;   //滑动摄像机X轴

    private void Start()
    {
        Debug.LogError("22222222222222");
    }

    // Update is called once per frame
    void Update ()
    {

        Debug.LogError("3333333333333");
        if (Input.touchCount<=0)
        {
            return;
        }
        //两个手指
        if (Input.touchCount == 2)
        {
            Touch t1 = Input.GetTouch(0);
            Touch t2 = Input.GetTouch(1);

            // When the second finger first lands, both touches are only recorded, so the first
            // step has a valid baseline.
            if (t2.phase == TouchPhase.Began)
            {
                oldTouch2 = t2;
                oldTouch1 = t1;
            }
            else
            {
                float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
                float distance = Vector2.Distance(t1.position, t2.position);
                float offset=distance - oldDistance;
                float scaleFactor = offset / 100f;
                Vector3 scale = transform.localScale;
                Vector3 scaleVector = new Vector3(scale.x + scaleFactor,
                    scale.y + scaleFactor,
                    scale.z + scaleFactor);
                // A result below 1 on any axis is discarded, leaving the scale unchanged rather
                // than clamping it to 1.
                if (scaleVector.x >= 1 && scaleVector.y >= 1 && scaleVector.z >= 1)
                {
                    transform.localScale = scaleVector;
                }
                oldTouch1 = t1;
                oldTouch2 = t2;
            }
        }
    }
}
