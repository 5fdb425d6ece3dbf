/*
 * Calls HttpHelper against local servers rooted in a cdn folder under the test folder. API GET and
 * POST replies are checked as messages to NetData, and failures and offline state as
 * ReceiveApiError messages and toasts. The download helpers are checked through the sprites,
 * textures, bytes and text handed to their callbacks. Each test that needs servers calls Start
 * first, and Dispose stops them before the base cleanup. Replies arrive asynchronously, so the
 * assertions wait on the collected results with RunUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HttpHelperTests : GameTest
{
    /// <summary>
    /// The replies below must carry this value as Param, and the URL that RequestGet prints must
    /// end with it as the query.
    /// </summary>
    const string Hex = "7bbbb1881a5b3817"; // "code" in DES-CBC, key and IV "YOUR_KEY"
    /// <summary>
    /// Written into the cdn folder as a.png, and later as b.png; the download test expects a 2 by 1
    /// texture with a red first pixel and a blue second one.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAIAAAB7QOjdAAAADUlEQVR4nGP4zwAE/wEHAAH/4iOeWQAAAABJRU5ErkJggg==");
    Servers s;
    HttpHelper http => MonoSingleton<HttpHelper>.instance;

    /// <summary>
    /// Not a constructor: only tests that need servers call it, so the empty-URL checks can run
    /// before any server exists.
    /// </summary>
    void Start() => s = new Servers(Path.Combine(Folder, "cdn"));

    /// <summary>
    /// Reads Param from an ApiResult whose ReturnData is a JSON object; the casts throw if a reply
    /// arrives in any other shape.
    /// </summary>
    static string Param(object r) => (string)((JObject)((ApiResult)r).ReturnData)["Param"];

    public override void Dispose()
    {
        s?.Dispose();
        Thread.Sleep(200);
        base.Dispose();
    }

    [Fact]
    public void ApiRepliesReachNetData()
    {
        Start();
        var get = Listen("NetData", "ReceiveApiMessage");
        var post1 = Listen("NetData", "ReceiveApiMessage1");
        var post2 = Listen("NetData", "ReceiveApiMessage2");
        var lost = Listen("NetData", "ErrorLoginmain");
        // The printed URL must have an 18-digit path segment, then /act, then the encoded argument
        // as the query.
        Assert.Matches(@"/\d{18}/act\?" + Hex, Console(() => http.RequestGet("act", "code")));
        http.RequestPost("act", "code");
        http.RequestPost("act", "code", http.transform);
        http.RequestPost("act");
        // Every list is indexed at 0 below, so a total of four means each handler got exactly one
        // message.
        Assert.True(RunUntil(() => get.Count + post1.Count + post2.Count + lost.Count == 4));
        Assert.Equal(Hex, Param(get[0]));
        Assert.Equal(Hex, Param(post1[0]));
        var kv = (KeyValuePair<Transform, ApiResult>)post2[0];
        Assert.Equal((http.transform, Hex), (kv.Key, Param(kv.Value)));
        // The message that reaches ErrorLoginmain must have ReturnCode 998.
        Assert.Equal(998, ((ApiResult)lost[0]).ReturnCode);
    }

    [Fact]
    public void FailuresGoToApiErrorAndOfflineToasts()
    {
        Start();
        Program.BuildScene(s.Cdn.BaseUrl);
        var errors = Listen("NetData", "ReceiveApiError");
        // Expected outcome of the next requests: two children under Center, the second being the
        // toast whose Text is checked below, and two ReceiveApiError messages, one of them the 404
        // status line.
        Application.internetReachability = NetworkReachability.NotReachable;
        http.RequestGet("", "code");
        // Sends later requests to port 1 on loopback, where nothing in this test listens.
        HttpHelper.UrlDomain = "http://127.0.0.1:1";
        http.RequestPost("act", "code");
        var center = GameObject.Find("Center").transform;
        Assert.Equal(2, center.childCount);
        Assert.Equal("网络断开,请打开网络链接！", center.GetChild(1).Find("Text").GetComponent<Text>().text);
        Assert.True(RunUntil(() => errors.Count == 2));
        Assert.Contains("HTTP/1.1 404 Not Found", errors);
    }

    [Fact]
    public void DownloadsReachTheirCallbacks()
    {
        Start();
        File.WriteAllBytes(Path.Combine(Folder, "cdn", "a.png"), Png);
        string url = s.Cdn.BaseUrl + "a.png";
        object[] r = new object[6];
        http.GetSprite(url, x => r[0] = x);
        http.GetPIC(url, x => r[1] = x);
        http.GetFiles(url, x => r[2] = x);
        http.RequestData(s.Cdn.BaseUrl + " ip.txt", x => r[3] = x);
        http.GetTxtText(s.Cdn.BaseUrl + "ip.txt", x => r[4] = x);
        // The reply text must contain Param set to p, the value sent under ids.
        http.RequestPostData(s.Api.BaseUrl + "t/act", x => r[5] = x, new Dictionary<object, object> { { "ids", "p" } });
        Assert.True(RunUntil(() => r.All(x => x != null)));
        var t = ((Sprite)r[0]).texture;
        Assert.Equal((2, 1, new Color(0, 0, 1)), (t.width, t.height, t.GetPixel(1, 0)));
        Assert.Equal(new Color(1, 0, 0), ((Texture2D)r[1]).GetPixel(0, 0));
        Assert.Equal(Png, r[2]);
        // Both text reads must yield the game server's address.
        Assert.Equal(new[] { s.Game.Address, s.Game.Address }, new[] { r[3], r[4] });
        Assert.Contains("\"Param\":\"p\"", (string)r[5]);
    }

    [Fact]
    public void FailuresGiveErrorOrRetryAndEmptyUrlsAreIgnored()
    {
        // Empty URLs must produce no console output, even after a short sleep and two frames,
        // which is also why null callbacks can be passed.
        Assert.Empty(Console(() =>
        {
            http.GetSprite("", null);
            http.GetPIC("", null);
            http.GetFiles("", null);
            Thread.Sleep(100);
            Frames(2);
        }));
        Start();
        string url = s.Cdn.BaseUrl + "b.png";
        object[] r = new object[4];
        http.GetSprite(url, x => r[0] = x);
        http.GetPIC(url, x => r[1] = x);
        http.RequestData(url, x => r[2] = x);
        http.RequestPostData(url, x => r[3] = x, new Dictionary<object, object>());
        Assert.True(RunUntil(() => r[2] != null && r[3] != null));
        // For a missing file the sprite and texture callbacks stay silent, while RequestData and
        // RequestPostData report the string error.
        Assert.Equal(new object[] { null, null, "error", "error" }, r);
        // The file is written only after the first 404, so the pending GetSprite must keep
        // retrying to end up with a Sprite.
        File.WriteAllBytes(Path.Combine(Folder, "cdn", "b.png"), Png);
        Assert.True(RunUntil(() => r[0] is Sprite));
        // c.png never exists, so the CDN must see exactly four requests for it: RunUntil waits for
        // at least four, then a bounded run shows no fifth one comes.
        Func<int> tries = () => s.Cdn.Requested.Count(p => p == "/c.png");
        http.GetSprite(s.Cdn.BaseUrl + "c.png", null);
        Assert.True(RunUntil(() => tries() >= 4));
        RunUntil(() => false, 1);
        Assert.Equal(4, tries());
    }
}
