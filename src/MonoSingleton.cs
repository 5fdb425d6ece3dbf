/*
 * Generic base giving a MonoBehaviour subclass one shared instance. The getter first looks for an
 * existing component in the scene. Failing that, it creates a new GameObject carrying it and calls
 * Init. Awake registers the first instance to wake, and quitting clears the cache.
 */
using UnityEngine;
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{

    // 继承该类的子类必须去掉构造方法
    protected MonoSingleton() { }
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    m_Instance.Init();
                }
            }

            return m_Instance;
        }
    }
    void Awake()
    {

        if (m_Instance == null)
        {
            m_Instance = this as T;

        }

    }
    public void Create()
    {

    }
    public virtual void Init()
    {

    }

    void OnApplicationQuit()
    {
        m_Instance = null;
    }

    private static T m_Instance = null;

}
