// Stand-in for the web servers the game calls (not the real ones), plain HTTP on 127.0.0.1: the CDN, the HTTP API
// and the map service. Port 0 picks a free port (Port, BaseUrl "http://127.0.0.1:{Port}/"); requests run on the pool.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.Servers;

public abstract class LoopbackHttpServer : IDisposable
{
    private HttpListener listener;
    private Thread thread;

    protected LoopbackHttpServer(int port)
    {
        Port = port;
    }

    public int Port { get; private set; }
    public string BaseUrl => "http://127.0.0.1:" + Port + "/";

    public void Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, Port);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener = new HttpListener();
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        thread = new Thread(Loop) { IsBackground = true };
        thread.Start(listener);
    }

    public void Stop()
    {
        listener?.Close();
        listener = null;
        thread?.Join(2000);
    }

    public void Dispose() => Stop();

    private void Loop(object l)
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = ((HttpListener)l).GetContext(); } catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { Handle(context.Request, context.Response); }
                catch (Exception e) { Console.WriteLine(e.Message); }
                try { context.Response.Close(); } catch (Exception) { }
            });
        }
    }

    protected abstract void Handle(HttpListenerRequest request, HttpListenerResponse response);

    protected static void Send(HttpListenerResponse response, int status, string text)
    {
        byte[] body = Encoding.UTF8.GetBytes(text);
        response.StatusCode = status;
        response.ContentType = status == 200 ? "application/json; charset=utf-8" : "text/plain";
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }

    protected static void Send(HttpListenerResponse response, JToken json) => Send(response, 200, json.ToString(Formatting.None));
}

/// <summary>The CDN: the files of Folder with Content-Length; 404 for a missing file or one outside it.</summary>
public class CdnServer : LoopbackHttpServer
{
    /// <summary>Paths asked for, e.g. "/hotfix/hotfix.dll".</summary>
    public readonly ConcurrentQueue<string> Requested = new ConcurrentQueue<string>();

    public CdnServer(string folder, int port = 0) : base(port)
    {
        Folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
    }

    public string Folder { get; }

    public static string ShippedFolder => Path.Combine(Path.GetDirectoryName(typeof(CdnServer).Assembly.Location), "stubs", "Servers", "cdn");

    /// <summary>Copies the shipped files into folder, writes ip.txt (gameServers "host:port" joined by '#') and
    /// copies hotfixDll (when not null) to hotfix/hotfix.dll. Returns folder.</summary>
    public static string PrepareFolder(string folder, string hotfixDll, params string[] gameServers)
    {
        foreach (string file in Directory.GetFiles(ShippedFolder, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(folder, Path.GetRelativePath(ShippedFolder, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
        File.WriteAllText(Path.Combine(folder, "ip.txt"), string.Join("#", gameServers));
        if (hotfixDll != null)
        {
            File.Copy(hotfixDll, Path.Combine(folder, "hotfix", "hotfix.dll"), true);
        }
        return folder;
    }

    protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        string name = Uri.UnescapeDataString(request.Url.AbsolutePath);
        Requested.Enqueue(name);
        string path = Path.GetFullPath(Path.Combine(Folder, name.TrimStart('/')));
        if (!path.StartsWith(Folder, StringComparison.Ordinal) || !File.Exists(path))
        {
            Send(response, 404, "not found");
            return;
        }
        using (FileStream file = File.OpenRead(path))
        {
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = file.Length;
            file.CopyTo(response.OutputStream);
        }
    }
}

/// <summary>The HTTP API: GET {base}{token}/{action}?{param}, POST {base}{token}/{action} with form field ids={param}.
/// The path's last two segments are token and action (no action: 404). An empty token or param answers
/// {"ReturnCode":998,"ReturnData":"login lost"}, else {"ReturnCode":0,"ReturnData":{"Action":..,"Param":..}},
/// the param as received (the hex text).</summary>
public class ApiServer : LoopbackHttpServer
{
    public const int LoginLost = 998;

    public ApiServer(int port = 0) : base(port)
    {
    }

    protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        string[] segments = request.Url.AbsolutePath.Split('/');
        string action = segments[segments.Length - 1];
        if (segments.Length < 3 || action.Length == 0)
        {
            Send(response, 404, "not found");
            return;
        }
        string param = request.Url.Query.TrimStart('?');
        if (request.HttpMethod == "POST")
        {
            // url-encoded or multipart form
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Match m = Regex.Match(body, "name=\"?ids\"?[^\\r\\n]*\\r\\n(?:[^\\r\\n]+\\r\\n)*\\r\\n([^\\r\\n]*)|(?:^|&)ids=([^&]*)");
            param = WebUtility.UrlDecode(m.Groups[1].Value + m.Groups[2].Value);
        }
        bool lost = segments[segments.Length - 2].Length == 0 || param.Length == 0;
        JToken data = lost ? (JToken)"login lost" : new JObject { ["Action"] = action, ["Param"] = param };
        Send(response, new JObject { ["ReturnCode"] = lost ? LoginLost : 0, ["ReturnData"] = data });
    }
}

/// <summary>The map service. ".../geoconv/v1/?coords=lng,lat" answers {"status":0,"result":[{"x":lng+ShiftX,
/// "y":lat+ShiftY}]} (a fixed shift for the datum conversion); ".../geocoder/v2/?location=lat,lng" answers
/// {"status":0,"result":{"formatted_address":..,"sematic_description":..}} from the coordinates; else status 2.</summary>
public class MapServer : LoopbackHttpServer
{
    public const double ShiftX = 0.0065, ShiftY = 0.006;

    public MapServer(int port = 0) : base(port)
    {
    }

    protected override void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        bool conv = request.Url.AbsolutePath.EndsWith("/geoconv/v1/");
        if (!conv && !request.Url.AbsolutePath.EndsWith("/geocoder/v2/"))
        {
            Send(response, 404, "not found");
            return;
        }
        string[] parts = (request.QueryString[conv ? "coords" : "location"] ?? string.Empty).Split(',');
        double a = 0, b = 0;
        if (parts.Length != 2 || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
            || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out b) || !double.IsFinite(a + b))
        {
            Send(response, new JObject { ["status"] = 2, ["message"] = "bad parameters" });
        }
        else if (conv)
        {
            JObject point = new JObject { ["x"] = Math.Round(a + ShiftX, 6), ["y"] = Math.Round(b + ShiftY, 6) };
            Send(response, new JObject { ["status"] = 0, ["result"] = new JArray(point) });
        }
        else
        {
            JObject result = new JObject
            {
                ["formatted_address"] = string.Format(CultureInfo.InvariantCulture, "lat {0:0.0000} lng {1:0.0000}", a, b),
                ["sematic_description"] = string.Format(CultureInfo.InvariantCulture, "grid {0},{1}", Math.Floor(a), Math.Floor(b))
            };
            Send(response, new JObject { ["status"] = 0, ["result"] = result });
        }
    }
}
