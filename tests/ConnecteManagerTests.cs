/*
 * Runs ConnecteManager against local CDN and game servers in a scene built from the CDN's base
 * URL. It watches the NetData service for link status (ReceiveConnectStatic) and for replies
 * (ReceiveMsg). The tests cover request and reply, relinking after Dispose or after a dead
 * address, keeping a single ping loop, handing replies out through MsgCallBack, and switching
 * between the servers listed in the CDN's ip.txt. They also cover pause and focus, the offline
 * tip, and the shared data stores.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Stubs.Servers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConnecteManagerTests : GameTest
{
    Servers s;
    ConnecteManager cm;

    /// <summary>
    /// Scene(false) builds the scene but does not wait for the link, for tests that change ip.txt
    /// or reachability first.
    /// </summary>
    void Scene(bool connect = true)
    {
        ConnecteManager.IsActive = false;
        s = new Servers(Path.Combine(Folder, "cdn"));
        Program.BuildScene(s.Cdn.BaseUrl);
        cm = ConnecteManager.instance;
        Assert.True(!connect || RunUntil(() => cm.connected));
    }

    public override void Dispose()
    {
        s?.Dispose();
        // Gives the server sockets time to close before the base class resets the engine and
        // deletes the folder.
        Thread.Sleep(200);
        base.Dispose();
    }

    [Fact]
    public void LinksToTheServerOfTheCdn()
    {
        var state = Listen("NetData", "ReceiveConnectStatic");
        var msgs = Listen("NetData", "ReceiveMsg");
        Scene();
        Assert.True(RunUntil(() => state.Count == 1) && (bool)state[0]);
        cm.OnOperationRequest(3, 4, new Dictionary<int, object> { { 1, "a" } });
        Assert.True(RunUntil(() => msgs.Count == 1));
        var r = (OperationResponse)msgs[0];
        // The server echoes both codes and the data, and adds the value 1 under ReplyKey.
        Assert.Equal((3, 4, "a", 1L), (r.MainCode, r.ChildCode, r.ReturnData[1], r.ReturnData[GameServer.ReplyKey]));
        Assert.True(RunUntil(() => s.Game.HeartbeatEchoes > 0));
        // Dispose drops the link and reports a false status; a request made afterwards relinks on
        // its own, so two connections are accepted yet only one ping coroutine runs.
        Assert.True(cm.Dispose());
        Assert.True(RunUntil(() => state.Count == 2) && !(bool)state[1]);
        cm.OnOperationRequest(5, 6);
        Assert.True(RunUntil(() => msgs.Count == 2));
        Assert.Equal(5, ((OperationResponse)msgs[1]).MainCode);
        Assert.Equal(2, s.Game.Accepted);
        Assert.Equal(1, PingLoops());

        string live = ConnecteManager.socketHelp.PublicIpAddress;
        Assert.True(cm.Dispose());
        // No server listens on this address, so the next two requests cannot be sent; once
        // StartConnect links to the live server, they arrive in order, 7 then 9.
        ConnecteManager.socketHelp.PublicIpAddress = "127.0.0.1:1";
        cm.OnOperationRequest(7, 8);
        cm.OnOperationRequest(9, 10);
        Thread.Sleep(200);
        cm.StartConnect(live);
        Assert.True(RunUntil(() => msgs.Count == 4));
        Assert.Equal(new[] { 7, 9 }, msgs.Skip(2).Select(m => ((OperationResponse)m).MainCode));
        Assert.Equal(1, PingLoops());
    }

    /// <summary>
    /// Counts the engine's running coroutines whose root enumerator type name contains PingConnect,
    /// read through private fields of EngineHost and Coroutine.
    /// </summary>
    static int PingLoops() => ((IList)typeof(EngineHost).GetField("routines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<object>()
        .Count(c => typeof(Coroutine).GetField("root", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c).GetType().Name.Contains("PingConnect"));

    [Fact]
    public void RepliesGoToMsgCallBackOneAFrameAndPingIsWatched()
    {
        // A value of -1 marks that no ping has been measured yet; the wait below ends once a ping
        // has set a time.
        ConnecteManager.PingTime = -1;
        var msgs = Listen("NetData", "ReceiveMsg");
        var got = new List<OperationResponse>();
        Scene();
        Assert.True(RunUntil(() => ConnecteManager.PingTime >= 0));
        cm.MsgCallBack = got.Add;
        cm.OnOperationRequest(1, 1);
        cm.OnOperationRequest(1, 2);
        // Waits in real time without running frames, so both replies are queued in _msg before any
        // frame hands them out.
        Assert.True(SpinWait.SpinUntil(() => cm._msg.Count == 2, 5000));
        // Each frame passes one reply to MsgCallBack: one after the first frame, and both, in
        // order, after the second; none reach NetData.
        Frames(1);
        Assert.Single(got);
        Frames(1);
        Assert.Equal(new[] { 1, 2 }, got.ConvertAll(r => r.ChildCode));
        Assert.Empty(msgs);
    }

    [Fact]
    public void CancelSendPicksTheOtherServer()
    {
        using var g = new GameServer();
        g.Start();
        Scene(false);
        // Two addresses joined by '#'; the server list is written only after the scene is built.
        File.WriteAllText(Path.Combine(Folder, "cdn", "ip.txt"), s.Game.Address + "#" + g.Address);
        Assert.True(RunUntil(() => cm.connected));
        // The first link makes the count 1, so each CancelSend adds one accepted connection and
        // must move to the other address.
        for (int i = 2; i < 6; i++)
        {
            string last = cm.ServerIP;
            cm.CancelSend();
            Assert.True(RunUntil(() => s.Game.Accepted + g.Accepted == i));
            Assert.NotEqual(last, cm.ServerIP);
        }
    }

    [Fact]
    public void AnAddressWithNoPortLeavesTheLinkDown()
    {
        var state = Listen("NetData", "ReceiveConnectStatic");
        Scene(false);
        // Only the host part, without its ':port', so the link attempt reports failure.
        File.WriteAllText(Path.Combine(Folder, "cdn", "ip.txt"), s.Game.Address.Split(':')[0]);
        Assert.True(RunUntil(() => state.Count == 1) && !(bool)state[0]);
    }

    [Fact]
    public void LongPauseDropsTheLinkAndFocusRelinks()
    {
        Scene();
        // The first pause is answered by focus at once; the second is left open while frames run
        // until the link drops.
        EngineHost.RaisePause(true);
        EngineHost.RaiseFocus(true);
        EngineHost.RaisePause(true);
        Assert.True(RunUntil(() => !cm.connected));
        EngineHost.RaiseFocus(true);
        // Once focus relinks, the count is exactly two accepted connections, and no more arrive
        // after a short wait.
        Assert.True(RunUntil(() => cm.connected && s.Game.Accepted > 1));
        Thread.Sleep(100);
        Assert.Equal(2, s.Game.Accepted);
    }

    [Fact]
    public void OfflineTipRetriesOnSureAndNoticeShowsUnderTop()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Scene(false);
        Frames(3);
        // The offline tip is the third child of UILoadAssest.
        var tip = GameObject.Find("UILoadAssest").transform.GetChild(2);
        var sure = tip.Find("sure").GetComponent<UIMessageButton>();
        // While still offline, Sure leaves the tip up with no link; once the network is reachable,
        // Sure hides the tip, the link is made and the CDN is asked for the hotfix dll config.
        sure.OnPointerClick(null);
        Frames(3);
        Assert.True(tip.gameObject.activeSelf && !cm.connected);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        sure.OnPointerClick(null);
        Assert.False(tip.gameObject.activeSelf);
        Assert.True(RunUntil(() => cm.connected && s.Cdn.Requested.Contains("/hotfix/dllConfig.json")));

        var top = GameObject.Find("Top").transform;
        ConnecteManager.ShowNotice("x");
        // ShowNotice adds its notice as the last child of Top, with the text in the notice's
        // second child.
        var notice = top.GetChild(top.childCount - 1);
        Assert.Equal("x", notice.GetChild(1).GetComponent<Text>().text);
        Assert.True(notice.gameObject.activeSelf);
        ConnecteManager.HideNotice();
        Assert.False(notice.gameObject.activeSelf);
    }

    [Fact]
    public void SharedDataByKey()
    {
        ConnecteManager.AddDataManagerUser("u", 1);
        // A second add under the same key replaces the value; user data and game data are kept
        // apart, so "g" is not found among the user data.
        ConnecteManager.AddDataManagerUser("u", 2);
        ConnecteManager.AddDataManagerGame("g", "x");
        Assert.Equal(2, ConnecteManager.GetDataManagerUser<int>("u"));
        Assert.Equal("x", ConnecteManager.GetDataManagerGame<string>("g"));
        Assert.Null(ConnecteManager.GetDataManagerUser<string>("g"));
    }
}
