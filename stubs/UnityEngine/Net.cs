// Stand-in for the Unity engine (not the real engine): WWW, WWWForm and Ping, doing real HTTP and ICMP on background
// tasks; the game's thread reads isDone and the results.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine;

public class WWW
{
    internal static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };
    volatile bool done;
    Texture2D m_Texture;

    public WWW(string url) : this(url, null) { }

    // A GET, or a POST of the form.
    public WWW(string url, WWWForm form)
    {
        this.url = url;
        Task.Run(async () =>
        {
            try
            {
                using (var request = Request(form == null ? "GET" : "POST", url, form))
                using (var response = await client.SendAsync(request))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            done = true;
        });
    }

    internal static HttpRequestMessage Request(string method, string url, WWWForm form)
    {
        var request = new HttpRequestMessage(new HttpMethod(method), url) { Content = form?.Content() };
        request.Headers.ConnectionClose = true;
        return request;
    }

    public string url { get; }
    public bool isDone => done;

    // Null on success; the status ("404 Not Found") or the failure otherwise.
    public string error { get; private set; }
    public byte[] bytes { get; private set; } = new byte[0];
    public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    public Texture2D texture => m_Texture ?? (m_Texture = Texture2D.Decode(bytes));
}

// Fields alone are sent url-encoded; with binary data the form is multipart.
public class WWWForm
{
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

    public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) => files.Add(Tuple.Create(fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

    internal HttpContent Content()
    {
        if (files.Count == 0)
            return new FormUrlEncodedContent(fields);
        var multipart = new MultipartFormDataContent();
        foreach (var f in fields)
            multipart.Add(new StringContent(f.Value), f.Key);
        foreach (var f in files)
        {
            var part = new ByteArrayContent(f.Item2);
            part.Headers.ContentType = new MediaTypeHeaderValue(f.Item4);
            multipart.Add(part, f.Item1, f.Item3);
        }
        return multipart;
    }
}

// Sends one echo request; time is the round trip in ms, or -1 when no reply came.
public sealed class Ping
{
    volatile bool done;

    public Ping(string address)
    {
        time = -1;
        Task.Run(() =>
        {
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    var reply = ping.Send(address, 2000);
                    if (reply.Status == IPStatus.Success)
                        time = (int)reply.RoundtripTime;
                }
            }
            catch (Exception) { }
            done = true;
        });
    }

    public bool isDone => done;
    public int time { get; private set; }

    public void DestroyPing() { }
}
