using System;

/// <summary>
/// What WebViewInit shows: the url, its insets, and who gets the page's messages
/// </summary>
public class WebViewData
{
    public string url;
    public int top;
    public int left;
    public int bottom;
    public int right;
    public Action<UniWebViewMessage> action;
}
