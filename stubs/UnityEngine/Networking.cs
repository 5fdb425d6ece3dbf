// Stand-in for the Unity engine (not the real engine): UnityWebRequest, doing real HTTP on a background task.
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking;

public class DownloadHandler
{
    public byte[] data { get; internal set; }
    public string text => data == null ? null : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
}

public class UnityWebRequestAsyncOperation : AsyncOperation
{
    internal UnityWebRequestAsyncOperation(UnityWebRequest request)
    {
        webRequest = request;
    }

    public UnityWebRequest webRequest { get; }
    public override bool isDone => webRequest.isDone;
}

public class UnityWebRequest : IDisposable
{
    readonly CancellationTokenSource cancel = new CancellationTokenSource();
    WWWForm form;
    volatile bool done, disposed;
    bool networkError, httpError;

    public UnityWebRequest(string url, string method)
    {
        this.url = url;
        this.method = method;
    }

    public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
    public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST") { form = formData };

    public string url { get; set; }
    public string method { get; set; }

    // Seconds; 0 waits for ever.
    public int timeout { get; set; }
    /// <summary>
    /// Every request starts with a buffer handler here, including one built by this constructor; in
    /// Unity that constructor leaves downloadHandler null.
    /// </summary>
    public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
    public bool isDone => done;
    public bool isNetworkError => done && networkError;
    public bool isHttpError => done && httpError;
    public string error { get; private set; }
    public long responseCode { get; private set; }
    /// <summary>
    /// Here progress jumps from 0 to 1 on completion, while Unity reports a fraction as data
    /// arrives.
    /// </summary>
    public float downloadProgress => done ? 1f : 0f;

    /// <summary>
    /// Calling this again starts a second request here, where Unity throws
    /// InvalidOperationException because a request is sent only once.
    /// </summary>
    public UnityWebRequestAsyncOperation SendWebRequest()
    {
        if (timeout > 0)
            cancel.CancelAfter(timeout * 1000);
        Task.Run(async () =>
        {
            try
            {
                using (var request = WWW.Request(method, url, form))
                using (var response = await WWW.client.SendAsync(request, cancel.Token))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (responseCode >= 400)
                    {
                        httpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                networkError = true;
                error = disposed ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                networkError = true;
                error = e.GetBaseException().Message;
            }
            done = true;
        });
        return new UnityWebRequestAsyncOperation(this);
    }

    // Aborts the request if it is still running.
    public void Dispose()
    {
        disposed = true;
        cancel.Cancel();
    }
}
