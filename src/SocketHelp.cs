/*
 * Socket client that reports connect and close events to ConnecteManager while holding a lock, and
 * sorts incoming text. The exact string "1" counts as a heartbeat: it sets IsXinTiao and is echoed
 * back. Any other text is deserialized as an OperationResponse and queued with ConnecteManager.
 */
using Sodao.FastSocket.Client;
using Sodao.FastSocket.Client.Messaging;
using Sodao.FastSocket.SocketBase;
using System;

public class SocketHelp : LcClientBase
{
    private static object lock_connect;

    public DateTime ReceIveTime = DateTime.Now;

    /// <summary>
    /// 是否收到心跳
    /// </summary>
    public  bool IsXinTiao = false;

    public SocketHelp() : base()
	{
        lock_connect = new object();
    }

	public override void OnClose()
	{
        lock (lock_connect)
        {
            ConnecteManager.instance.SetConnectStateLock(false);
        }
	}

	public override void OnConnect()
	{
        lock (lock_connect)
        {
            ConnecteManager.instance.SetConnectStateLock(true);
        }
    }

    public override void OnReceive(ClientPeer clientPeer, string Json)
    {        
        // Set before the heartbeat check, so it records the time any message last arrived,
        // heartbeat or not.
        ReceIveTime = DateTime.Now;
        if (Json != "1")
        {

            BDebug.Log("收到消息：" + Json, "orange");
            var JsonResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<OperationResponse>(Json);
            ConnecteManager. instance.AddMsg(JsonResponse);
        }
        else
        {
            IsXinTiao = true;
            clientPeer.BeginSend("1");//心跳信息返回
        }
    }

   
}
