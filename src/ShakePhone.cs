using System;
using UnityEngine;
public class ShakePhone : MonoBehaviour
{
    public Action ShakeAction;
    float strength = 1f;//设置摇晃重力感应强度，可根据手机设置
    float old_y = 0, new_y = 0, max_y = 0, min_y = 0, d_y;
    int shakeCount = 0;

    private void Update()
    {
        new_y = Input.acceleration.y;
        d_y = new_y - old_y;
        old_y = new_y;
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void OnGUI()
    {
        // A rise in y acceleration above strength between frames counts as a shake. OnGUI may run
        // several times per frame, so the rise is used up by the first.
        if (d_y > strength)
        {
            shakeCount++;
            d_y = 0;
            ShakeAction();
        }
    }
}
