/*
 * Loads a typed Resources asset at folder + "/" + name, e.g. "UI/Top".
 */
using UnityEngine;

namespace BDFramework.ResourceMgr
{
    /// <summary>
    /// 资源加载
    /// </summary>
    public static class BResources
    {
        public static T Load<T>(string folder, string name) where T : Object
        {
            return Resources.Load<T>(folder + "/" + name);
        }
    }
}
