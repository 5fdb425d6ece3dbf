// Stand-in for the Umeng sharing SDK (not the real SDK): logs each share, keeps the last one, answers through the callback.
using System.IO;

public enum Platform
{
    WEIXIN,
    WEIXIN_CIRCLE
}

public static class Social
{
    public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

    // The arguments of one share.
    public record Share(Platform[] platforms, string text, string imagePath, string title, string targeturl);

    // The last share asked for (null before any).
    public static Share LastShare;

    // Opens the share panel; the stand-in shares to the panel's first platform.
    public static void OpenShareWithImagePath(Platform[] platforms, string text, string imagePath, string title, string targeturl, ShareDelegate callback)
    {
        DoShare(platforms, text, imagePath, title, targeturl, callback);
    }

    public static void DirectShare(Platform platform, string text, string imagePath, string title, string targeturl, ShareDelegate callback)
    {
        DoShare(new[] { platform }, text, imagePath, title, targeturl, callback);
    }

    private static void DoShare(Platform[] platforms, string text, string imagePath, string title, string targeturl, ShareDelegate callback)
    {
        LastShare = new Share(platforms, text, imagePath, title, targeturl);
        string error = !string.IsNullOrEmpty(imagePath) && !File.Exists(imagePath) ? "image not found: " + imagePath : string.Empty;
        UnityEngine.Debug.Log("Umeng share to " + string.Join(",", platforms) + ": text=" + text + " image=" + imagePath + " title=" + title + " url=" + targeturl + " " + (error.Length > 0 ? error : "ok"));
        if (callback != null)
        {
            callback(platforms[0], error.Length > 0 ? 0 : 200, error);
        }
    }
}
