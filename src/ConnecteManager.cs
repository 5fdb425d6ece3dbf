/*
 * Keeps one static socket connection to a game server and moves connection state and received
 * messages onto Unity's main thread. Start either connects straight to ServerIP or, when IsAliYun
 * is set, downloads "ip.txt" and lets RequestCallBack pick an address from it. SetConnectStateLock
 * and AddMsg only record state and queue data under locks. Update then starts or stops the ping
 * loop, fires ConnectCallBack or publishes the state through dataService, and hands out one queued
 * message per frame. OnOperationRequest sends requests as JSON and, while offline, holds the send
 * until the next successful connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Timers;
using BDFramework;
using Newtonsoft.Json;
using Sodao.FastSocket.SocketBase;
using UnityEngine;
using UnityEngine.UI;

public class ConnecteManager : MonoBehaviour
{
    /// <summary>
    /// 阿里云结果回调
    /// </summary>
    public System.Action<bool> AgadinLink;

    //缓存对象
    private static ConnecteManager ins;
    /// <summary>
    /// 状态
    /// </summary>
    [HideInInspector]
    public bool connected;
    //连接handler
    public static SocketHelp socketHelp = null;

    /// <summary>
    /// Used directly when IsAliYun is false, otherwise replaced by RequestCallBack with an entry
    /// from the downloaded list. It may carry a port after ':', which PingConnect strips before
    /// pinging.
    /// </summary>
    public string ServerIP = string.Empty;
    ServerType serverType;
    public GameObject Version;
    public static GameObject OffLineNotice;
    private static object lock_object = new object();
    private static object lock_focus = new object();
    /// <summary>
    /// Created on the first pause and reused afterwards; each tick counts one second spent in the
    /// background.
    /// </summary>
    private static Timer Changetimer = null;
    public static bool IsPause = false;
    /// <summary>
    /// Written by Dispose: true (the default) marks a deliberate stop, so OnApplicationFocus will
    /// not reconnect, while Dispose(false) leaves reconnecting allowed. A successful connect that
    /// runs ConnectCallBack clears it.
    /// </summary>
    public static bool IsActive = false;

    public static bool IsStopTime = false;
    /// <summary>
    /// 回调
    /// </summary>
    public System.Action<OperationResponse> MsgCallBack;

    public System.Action<bool> ConnectCallBack;
    //消息存储容器
    public Queue<OperationResponse> _msg = new Queue<OperationResponse>();
    public bool IsAliYun = true;
    /// <summary>
    /// Last round-trip time in milliseconds from Unity's Ping; PingConnect writes 460 when a ping
    /// fails or takes too long.
    /// </summary>
    public static int PingTime = 0;
    Stopwatch watch = new Stopwatch();

    //手机平台是否是手机在后台
    private bool IsApp = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) && (Application.platform != RuntimePlatform.WindowsEditor);
    public static bool IsPay = false;
    private int nextSendTickCount = Environment.TickCount;

    /// <summary>
    /// 用作角色与游戏模块的互相访问传参
    /// </summary>
    public static Dictionary<string, object> DataManagerUser = new Dictionary<string, object>();
    /// <summary>
    /// 用作游戏模块之间的内部访问数据
    /// </summary>
    public static Dictionary<string, object> DataManagerGame = new Dictionary<string, object>();
    /// <summary>
    /// Carries connection state and messages, under keys suffixed with BDLauncher.LoadDllExtraPath,
    /// whenever no direct callback takes them.
    /// </summary>
    private DataListenerService dataService = DataListenerServer.Create("NetData");

    /// <summary>
    /// 公共取值入口
    /// </summary>
    public static T GetDataManagerUser<T>(string Key)
    {
        // A missing key returns default(T), and a stored value of another type throws
        // InvalidCastException at the cast.
        object property = null;
        if (DataManagerUser.TryGetValue(Key, out property))
        {
            return (T)property;
        }
        return default(T);
    }

    /// <summary>
    /// 公共赋值入口
    /// </summary>
    public static void AddDataManagerUser(string Key, object Value)
    {
        // Inserts or overwrites, so setting the same key twice keeps the last value.
        if (DataManagerUser.ContainsKey(Key))
        {
            DataManagerUser[Key] = Value;
        }
        else
        {
            DataManagerUser.Add(Key, Value);
        }
    }

    /// <summary>
    /// 游戏模块之间的内部访问数据
    /// </summary>
    public static T GetDataManagerGame<T>(string Key)
    {
        // Same lookup rules as GetDataManagerUser, applied to the game store.
        object property = null;
        if (DataManagerGame.TryGetValue(Key, out property))
        {
            return (T)property;
        }
        return default(T);
    }

    /// <summary>
    /// 游戏模块之间的内部访问数据
    /// </summary>
    public static void AddDataManagerGame(string Key, object Value)
    {
        // Inserts or overwrites in the game store, keeping the last value per key.
        if (DataManagerGame.ContainsKey(Key))
        {
            DataManagerGame[Key] = Value;
        }
        else
        {
            DataManagerGame.Add(Key, Value);
        }
    }

    public static ConnecteManager instance
    {

        get
        {

            if (ins == null)
            {
                // Unlike MonoSingleton, this never creates an object, so it stays null while no
                // ConnecteManager exists in the scene.
                ins = FindObjectOfType<ConnecteManager>();
            }
            return ins;
        }
    }
    public void StartConnect(string ip)
    {
        // Each call replaces the static socketHelp. The address is stored afterwards, so pings and
        // later reconnects reuse it.
        socketHelp = new SocketHelp();
        socketHelp.ClientConnection(ip);
        socketHelp.PublicIpAddress = ip;
    }
    public void InitOffLineNoticePrefab()
    {

        // Needs an object named "Top" whose first child is the offline notice, which starts
        // hidden.
        OffLineNotice = GameObject.Find("Top").transform.GetChild(0).gameObject;
        OffLineNotice.SetActive(false);
    }
    void Start()
    {

        Application.runInBackground = true;
        if (Version != null)//初始化游戏版本号
        {
            Version.GetComponent<Text>().text = "当前版本号:" + Application.version;
        }
        //离线提示初始化

        InitOffLineNoticePrefab();
        // With no network, the third child of "UILoadAssest" is shown. Its "sure" button retries
        // only once the network is back, and it sets IsAgain so that RequestCallBack also starts
        // the DLL loader.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            var tip = GameObject.Find("UILoadAssest").transform.GetChild(2);
            tip.gameObject.SetActive(true);
            // Clearing the listeners first keeps repeated Start calls from stacking handlers on
            // the button.
            tip.Find("sure").GetComponent<UIMessageButton>().onClick.RemoveAllListeners();
            tip.Find("sure").GetComponent<UIMessageButton>().onClick.AddListener(() =>
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    IsAgain = true;
                    if (IsAliYun)
                    {
                        MonoSingleton<HttpHelper>.instance.RequestData(MonoSingleton<ProjectSetting>.instance.assetLoadUrl + "ip.txt", RequestCallBack);
                    }
                    else
                    {
                        instance.StartConnect(ServerIP);
                    }
                    tip.gameObject.SetActive(false);
                }
            });
        }
        else
        {
            if (IsAliYun)
            {
                MonoSingleton<HttpHelper>.instance.RequestData(MonoSingleton<ProjectSetting>.instance.assetLoadUrl + "ip.txt", RequestCallBack);
            }
            else
            {
                instance.StartConnect(ServerIP);
            }
        }

    }


    void CheckResServerNetWorkReady()
    {
        lock ("CheckResServerNetWorkReady")
        {
            // Any running ping loop is replaced with a fresh one, so only one PingConnect runs at
            // a time.
            if (pingConnect != null)
            {
                StopCoroutine(pingConnect);
            }
            pingConnect = PingConnect();
            StartCoroutine(pingConnect);
        }
    }
    IEnumerator pingConnect;

    private int doneTime = 0;
    bool IsCancel = false;
    /// <summary>
    /// ping
    /// </summary>
    /// <returns></returns>
    IEnumerator PingConnect()
    {
        int nTime = 0;
        while (connected)
        {
            // Each pass pings only the host part of PublicIpAddress, with the text after ':'
            // dropped.
            Ping ping = new Ping(socketHelp.PublicIpAddress.Split(':')[0]);
            while (!ping.isDone)
            {
                yield return new WaitForSeconds(0.2f);
                // doneTime counts 0.2-second waits, so 30 of them (about 6 seconds without a
                // reply) record 460, dispose with IsActive false and end the loop.
                if (doneTime >= 30)
                {
                    PingTime = 460;
                    doneTime = 0;
                    ping.DestroyPing();
                    Dispose(false);
                    StopCoroutine(PingConnect());
                    yield break;
                }
                doneTime++;
            }
            if (ping != null && ping.isDone)
            {
                doneTime = 0;
                PingTime = ping.time >= 0 ? ping.time : 460;
                // A time of 460 or more counts as a failure, and five failures in a row (nTime)
                // drop the connection. A good reply resets the count and waits a random 1 to 6
                // seconds, because Next(1, 7) excludes 7.
                if (PingTime >= 460)
                {
                    nTime++;
                    ping.DestroyPing();
                    ping = null;
                    if (nTime >= 5)
                    {
                        nTime = 0;
                        Dispose(false);
                        StopCoroutine(PingConnect());
                        yield break;
                    }
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    nTime = 0;
                    ping.DestroyPing();
                    ping = null;
                    yield return new WaitForSeconds(new System.Random().Next(1, 7));
                }
            }
        }
    }
    public void CancelSend()
    {
        // IsCancel makes RequestCallBack drop the current ServerIP from the list, so a different
        // address is chosen.
        IsCancel = true;
        if (IsAliYun)
        {
            MonoSingleton<HttpHelper>.instance.RequestData(MonoSingleton<ProjectSetting>.instance.assetLoadUrl + "ip.txt", RequestCallBack);
        }
        else
        {
            instance.StartConnect(ServerIP);
        }
    }
    bool IsAgain = false;

    private void RequestCallBack(object obj)
    {
        // obj must be a string; an entry like "A#B" is split on '#' and one piece is picked at
        // random. With ServerIP "A" and IsCancel set, only "B" remains. A null or empty result
        // keeps the old ServerIP.
        string ips = (string)obj;
        if (IsAgain)
        {
            MonoSingleton<DllLoader>.instance.StartDllLoader();
            IsAgain = false;
        }
        if (!string.IsNullOrEmpty(ips))
        {

            string[] IPArray = ips.Split('#');
            if (IPArray.Length > 1)
            {

                ArrayList arrayList = new ArrayList(IPArray);
                if (IsCancel)
                {
                    arrayList.Remove(ServerIP);
                }
                ServerIP = ((string)arrayList[new System.Random().Next(0, arrayList.Count)]).Trim();
            }
            else
            {
                ServerIP = IPArray[0].Trim();
            }


        }
        // IsCancel is cleared whatever the result, and a connect attempt always follows.
        IsCancel = false;
        instance.StartConnect(ServerIP);
    }

    public static void HideNotice()
    {
        OffLineNotice.gameObject.SetActive(false);
    }

    protected void OnApplicationPause(bool pause)
    {
        // Only on Android or iOS, and not during a payment (IsPay), does going to the background
        // start the one-second timer.
        if (IsApp && IsPay)
        {
            return;
        }
        if (IsApp == false)
        {
            return;
        }

        lock (lock_focus)
        {

            Application.runInBackground = true;
            //pause true时，到后台
            if (pause)
            {
                IsPause = true;
                // Restarts the background count on every pause.
                ChangeTimeCount = 0;
                if (Changetimer == null)
                {
                    Changetimer = new Timer(1000);
                    Changetimer.Elapsed += Mytimer_tick;
                }
                Changetimer.Start();
            }
        }

    }

    protected void OnApplicationFocus(bool focus)
    {
        lock (lock_focus)
        {

            // A count above zero means the timer has ticked, and any focus change then stops it.
            if (ChangeTimeCount > 0)
            {
                Changetimer.Stop();
            }
            if (IsApp && IsPay)
            {
                return;
            }
            if (IsApp == false)
            {
                return;
            }

            if (focus)
            {
                Application.runInBackground = false;
                if (IsPause)
                {
                    // Resetting ReceIveTime keeps the 7-second silence check in OnOperationRequest
                    // from counting the time spent in the background.
                    socketHelp.ReceIveTime = DateTime.Now;
                    IsPause = false;
                    // Reconnects only when the link has dropped, IsStopTime is off and the drop
                    // was not a Dispose(true); the state is then published through dataService.
                    if (!connected && !IsStopTime)
                    {
                        if (!IsActive)
                        {
                            StartConnect(socketHelp.PublicIpAddress);
                        }

                        dataService.SetData($"ReceiveConnectStatic{BDFramework.BDLauncher.LoadDllExtraPath}", connected,true);
                    }

                }
            }
            else
            {
                Application.runInBackground = false;
            }

        }
    }
    static long ChangeTimeCount = 0;

    /// <summary>
    /// Runs on a System.Timers thread. After five ticks in the background (about five seconds), it
    /// disposes with IsActive false so that regaining focus reconnects.
    /// </summary>
    private void Mytimer_tick(object sender, ElapsedEventArgs e)
    {
        if (IsPause == false)
        {
            Changetimer.Stop();
            return;
        }
        ChangeTimeCount++;
        if (ChangeTimeCount == 5)
        {
            Changetimer.Stop();
            Dispose(false);
        }
    }
    bool stateChanged = false;
    void Update()
    {

        if (stateChanged)
        {
            lock (lock_object)
            {
                stateChanged = false;
                // A connect starts the ping loop and a disconnect stops it; this runs here because
                // SetConnectStateLock only records the flag.
                if (connected)
                {
                    CheckResServerNetWorkReady();
                }
                else if (pingConnect != null)
                {
                    StopCoroutine(pingConnect);
                }

                // A connect with a pending ConnectCallBack runs it, which sends any held request.
                // Otherwise, including every disconnect, the state is published through
                // dataService.
                if (ConnectCallBack != null && connected == true)
                {
                    IsActive = false;
                    ConnectCallBack(connected);
                }
                else
                {
                    dataService.SetData($"ReceiveConnectStatic{BDFramework.BDLauncher.LoadDllExtraPath}", connected, true);
                }
            }

        }

        // Only one message is handed out per frame, and hasMsg drops to false once the queue is
        // empty.
        if (_msg.Count != 0 && hasMsg)
        {
            lock (_msg)
            {

                OperationResponse data = _msg.Dequeue();
                BDebug.Log($"数据分发{BDFramework.BDLauncher.LoadDllExtraPath}", "#00EEEE");
                if (MsgCallBack != null)
                {
                    MsgCallBack(data);
                }
                else
                {
                    dataService.SetData($"ReceiveMsg{BDFramework.BDLauncher.LoadDllExtraPath}", data,true);

                }

                if (_msg.Count == 0)
                {
                    hasMsg = false;
                }
            }

        }
    }
    public bool Dispose(bool NowIsActive = true)
    {
        // The flag is recorded even when there is no socket, in which case the method returns
        // false.
        IsActive = NowIsActive;
        if (socketHelp == null)
            return false;
        socketHelp.ReceIveTime = DateTime.Now;      
        socketHelp.Stop();
        return true;
    }
    void OnDestroy()
    {
        if (socketHelp != null)
            socketHelp.Stop();
    }
    public void OnOperationRequest(int MainCode, int ChildCode, Dictionary<int, object> parameters = null)
    {
        // Times the span from this request to the next AddMsg, which logs it.
        watch.Restart();
        OperationRequest operationRequest = new OperationRequest();
        operationRequest.MainCode = MainCode;
        operationRequest.ChildCode = ChildCode;
        operationRequest.ReturnData = parameters;
        string serializeObject = JsonConvert.SerializeObject(operationRequest);
        BDebug.Log(serializeObject, "yellow");

        if (connected)
        {
            if (socketHelp.IsXinTiao)
            {
                // With IsXinTiao on, more than 7 seconds since ReceIveTime disposes the socket
                // before the send is tried.
                var silence = DateTime.Now - socketHelp.ReceIveTime;
                if (silence.TotalSeconds > 7)
                {
                    Dispose(false);
                }

            }
            if (!socketHelp.Send(serializeObject))
            {
                Dispose(false);
            }

        }
        else
        {
            // While offline, the send is held as a ConnectCallBack handler that Update runs after
            // connecting. Several held requests all run in that one call, because setting the
            // field to null does not alter the delegate already being invoked.
            ConnectCallBack += s =>
            {
                ConnectCallBack = null;
                socketHelp.Send(serializeObject);
            };
            // Falls back to ServerIP when there is no socket or no stored address yet.
            if (socketHelp == null ||
                string.IsNullOrEmpty(socketHelp.PublicIpAddress))
            {
                StartConnect(ServerIP);
            }
            else
            {
                StartConnect(socketHelp.PublicIpAddress);
            }

        }
    }
    /// <summary>
    /// 显示网络连接提示
    /// </summary>
    public static void ShowNotice(string notice)
    {
        // Does nothing until InitOffLineNoticePrefab has run. Otherwise it moves the notice under
        // "Top", writes the text into its second child and brings it to the front.
        if (OffLineNotice != null)
        {
            OffLineNotice.transform.SetParent(GameObject.Find("Top").transform);
            OffLineNotice.transform.localPosition = Vector3.zero;
            OffLineNotice.transform.localScale = Vector3.one;
            OffLineNotice.transform.GetChild(1).GetComponent<Text>().text = notice;
            OffLineNotice.transform.SetAsLastSibling();
            OffLineNotice.gameObject.SetActive(true);
        }


    }
    public void AddMsg(OperationResponse data)
    {

        watch.Stop();

        BDebug.Log("收到消息所有時間：" + watch.ElapsedMilliseconds + "ms", "orange");
        // The same lock guards the dequeue in Update, so enqueuing here and dispatching there do
        // not overlap.
        lock (_msg)
        {
            _msg.Enqueue(data);
            hasMsg = true;
        }
    }
    bool hasMsg = false;
    public void SetConnectStateLock(bool isconnect)
    {
        // Only records the state; its effects happen on the next Update.
        lock (lock_object)
        {
            BDebug.Log("connected：" + isconnect, "green");
            connected = isconnect;
            stateChanged = true;
        }

    }
}
