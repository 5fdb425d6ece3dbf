/// <summary>
/// Holds string keys for local messages. The download code passes LoadAssetBundleProcess,
/// SingleLoadAssetBundleProcess and LoadAssetBundleDuanWang to SetData, and the BDFrameLife value
/// matches the service name it creates. Some values differ from their constant names; SetLoadView
/// holds "CloseLoadView".
/// </summary>
public class LocalMessage
{

    public const string StartGame = "startgame";

  
    public const string NetData = "NetData";
   
    public const string SendNetModel = "SendNet";

    public const string SendData = "SendData";

 
    public const string ConnectSuccess = "ConnectLoginSuccess";



  
   

  
    public const string LoadVersion = "LoadVersion";
    
    public const string LoadBundle = "LoadBundle";
    
    public const string GetGameIntroData = "GetGameIntroData";
    
    public const string SetLoadView = "CloseLoadView";

    public const string BDFrameLife = "BDFrameLife";
    public const string OnAssetBundleOever = "OnAssetBundleOever";

    public const string LoadAssetBundleProcess = "LoadAssetBundleProcess";

    public const string SingleLoadAssetBundleProcess = "SingleLoadAssetBundleProcess";

    public const string LoadAssetBundleDuanWang = "LoadAssetBundleDuanWang";




}
