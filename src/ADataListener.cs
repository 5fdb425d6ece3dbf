using System;
using System.Collections.Generic;

/// <summary>
/// 数据监听: values by name. A name's listeners are called when its value changes, or on every set when
/// isTrigger is true.
/// </summary>
public abstract class ADataListener
{
    private Dictionary<string, object> dataMap = new Dictionary<string, object>();
    private Dictionary<string, List<Action<object>>> listenerMap = new Dictionary<string, List<Action<object>>>();

    public void SetData(string name, object value, bool isTrigger = false)
    {
        object old;
        bool isChange = !dataMap.TryGetValue(name, out old) || !Equals(old, value);
        dataMap[name] = value;
        List<Action<object>> listeners;
        if ((isChange || isTrigger) && listenerMap.TryGetValue(name, out listeners))
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(value);
            }
        }
    }

    public void AddListener(string name, Action<object> action)
    {
        List<Action<object>> listeners;
        if (!listenerMap.TryGetValue(name, out listeners))
        {
            listeners = new List<Action<object>>();
            listenerMap[name] = listeners;
        }
        listeners.Add(action);
    }
}
