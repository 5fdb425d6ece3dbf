using UnityEngine;

namespace YunvaIM
{
    public static class YunvaLogPrint
    {
        public static void YvDebugLog(string tag, string text)
        {
            Debug.Log(string.Format("[{0}] {1}", tag, text));
        }
    }
}
