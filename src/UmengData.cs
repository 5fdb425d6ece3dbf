/// <summary>
/// 友盟分享数据
/// </summary>
public class UmengData
{
    public Platform[] part;
    public string text;
    public string Imagepath;
    public string title;
    public string targeturl;
    public Social.ShareDelegate callback;
}
