/*
 * Keeps a static registry that maps names to DataListenerService instances. Create registers a
 * name on first use and returns the existing service afterwards, so callers using one name share
 * one service. GetService returns null for unknown names. DelService and DelALLService remove one
 * entry or all entries.
 */
using System.Collections.Generic;

/// <summary>
/// 服务器
/// </summary>
public class DataListenerServer
{
    //仅内部链接
    private static Dictionary<string, DataListenerService> serviceMap = new Dictionary<string, DataListenerService>();

    /// <summary>
    /// 在这个服务器上创建一个服务
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static DataListenerService Create(string name)
    {
        // A service is built on every call but kept only when the name is new.
        DataListenerService service = new DataListenerService();
        if (!serviceMap.ContainsKey(name))
        {
            serviceMap[name] = service;
        }
        else
        {
            return GetService(name);
        }

        return service;
    }
    public static DataListenerService GetService(string name)
    {
        DataListenerService datalistenerservice = null;
        serviceMap.TryGetValue(name, out datalistenerservice);
        return datalistenerservice;
    }

    public static void DelService(string name)
    {
        serviceMap.Remove(name);
    }

    public static void DelALLService()
    {
        serviceMap.Clear();
    }
}
/// <summary>
/// 服务
/// </summary>
public class DataListenerService: ADataListener
{
    

}
