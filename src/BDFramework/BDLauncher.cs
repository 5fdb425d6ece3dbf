using System;
using System.IO;
using ILRuntime.Runtime.Generated;
using UnityEngine;

namespace BDFramework
{
    /// <summary>
    /// 启动器: updates the hotfix, then the calendar data, then loads the hotfix and runs its start.
    /// </summary>
    public class BDLauncher : MonoBehaviour
    {
        /// <summary>
        /// The hotfix's static start method
        /// </summary>
        public const string HotfixStartType = "Hotfix.HotfixMain";
        public const string HotfixStartMethod = "Start";

        /// <summary>
        /// 热更子目录, empty for the main hotfix
        /// </summary>
        public static string LoadDllExtraPath = string.Empty;

        /// <summary>
        /// Raised every frame
        /// </summary>
        public static event Action OnUpdate;

        public static ILRuntime.Runtime.Enviorment.AppDomain AppDomain;

        void Start()
        {
            DllLoader.instance.LoadDll(() =>
            {
                DBLoader.instance.LoadDB(LaunchHotfix);
            });
        }

        void LaunchHotfix()
        {
            string dll = string.Format("{0}/hotfix/{1}hotfix{2}.dll", Application.persistentDataPath,
                LoadDllExtraPath == string.Empty ? string.Empty : LoadDllExtraPath + "/", LoadDllExtraPath);
            AppDomain = new ILRuntime.Runtime.Enviorment.AppDomain();
            using (FileStream fs = File.OpenRead(dll))
            {
                AppDomain.LoadAssembly(fs);
            }
            CLRBindings.Initialize(AppDomain);
            AppDomain.Invoke(HotfixStartType, HotfixStartMethod, null);
        }

        void Update()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }
    }
}
