using System.Collections;
using UnityEngine;

namespace BDFramework.Mgr
{
    /// <summary>
    /// Runs coroutines for code that is not a MonoBehaviour
    /// </summary>
    public class IEnumeratorTool : MonoSingleton<IEnumeratorTool>
    {
        public static Coroutine StartCoroutineAB(IEnumerator ie)
        {
            return instance.StartCoroutine(ie);
        }
    }
}
