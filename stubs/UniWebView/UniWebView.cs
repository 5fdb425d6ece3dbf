// Stand-in for the UniWebView plugin (not a real web view): it holds the view's state, and the host raises page messages.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

// A message from the page, "scheme://path?key=value&...".
public class UniWebViewMessage
{
    public string scheme = string.Empty;
    public string path = string.Empty;
    public Dictionary<string, string> args = new Dictionary<string, string>();

    public UniWebViewMessage()
    {
    }

    public UniWebViewMessage(string raw)
    {
        int sep = raw.IndexOf("://", StringComparison.Ordinal);
        if (sep >= 0)
        {
            scheme = raw.Substring(0, sep);
            raw = raw.Substring(sep + 3);
        }
        string[] parts = raw.Split(new[] { '?' }, 2);
        path = Uri.UnescapeDataString(parts[0]);
        foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : new string[0])
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event ReceivedMessageDelegate OnReceivedMessage;

    public string url;
    public UniWebViewEdgeInsets insets;
    public bool backButtonEnable = true;
    public bool toolBarShow;

    // The view's state, for the host to see.
    public bool showSpinnerWhenLoading = true;
    public string loadedUrl;
    public bool shown;

    public void SetShowSpinnerWhenLoading(bool show)
    {
        showSpinnerWhenLoading = show;
    }

    public void Load()
    {
        loadedUrl = url;
        Debug.Log("UniWebView: load " + url);
    }

    public void Show()
    {
        shown = true;
    }

    public void Hide()
    {
        shown = false;
    }

    // The host sends a message in place of the page.
    public void ReceiveMessage(string rawMessage)
    {
        OnReceivedMessage?.Invoke(this, new UniWebViewMessage(rawMessage));
    }
}
