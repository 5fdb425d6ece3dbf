/*
 * Gates Unity console logging behind a static flag copied from the inspector field IsLog in Awake
 * and on every Update, so toggling it at runtime takes effect from the next frame. Until an
 * instance has run Awake, every static call prints nothing, errors included.
 */
using UnityEngine;

/// <summary>
/// 日志
/// </summary>
public class BDebug : MonoBehaviour
{
    //是否开启日志输出
    public bool IsLog;
    private static bool isLog = false;

   

    private void Awake()
    {
        isLog = IsLog;
    }

    /// <summary>
    /// 打印日志
    /// </summary>
    /// <param name="s"></param>
    public static void Log(object s)
    {
        if (isLog)
        {
          
            Debug.Log(s);


        }
    }

    /// <summary>
    /// 打印日志 带颜色
    /// </summary>
    /// <param name="s"></param>
    public static void Log(object s,string color)
    {
        if (isLog)
        {
            // Wraps the message in Unity rich text; color "red" gives <color=red>message</color>.
            s = string.Format("<color={0}>{1}</color>", color, s);
            Debug.Log(s);
        }
    }


    public static void LogFormat(string format, params object[] args)
    {
        if (isLog)
        {
            Debug.LogFormat(format,args);
        }
    }

    /// <summary>
    /// 错误日志
    /// </summary>
    /// <param name="s"></param>
    public static void LogError(object s)
    {
        if (isLog)
        {
            Debug.LogError(s);
        }
    }


    private void Update()
    {
        isLog = IsLog;
    }
}
