// A blank placeholder for the game's content (the hotfix), not part of this project: the start BDLauncher invokes.
namespace Hotfix
{
    public static class HotfixMain
    {
        // Read from the loaded copy: BDLauncher.AppDomain.Invoke("Hotfix.HotfixMain", "get_StartCount", null).
        public static int StartCount { get; private set; }

        public static void Start()
        {
            StartCount++;
            UnityEngine.Debug.Log("hotfix started");
        }
    }
}
