/*
 * Shows a UniWebView page whose URL, edge insets and message handler come from the WebViewData
 * passed to the constructor. LoadUrl builds the view on a GameObject named "WebView", which it
 * finds in the scene or creates, then configures and shows it and sends each page message to
 * webviewdata.action. CloseWebView hides the view and destroys its GameObject.
 */
using UnityEngine;

/// <summary>
/// 自己写的web页面弹出类（项目中用不到，供参考）
/// </summary>
public class WebViewInit
{
    private WebViewData webviewdata;

    public WebViewInit(WebViewData _webviewdata)
    {
        webviewdata = _webviewdata;
    }

    /// <summary>
    /// 加载页面
    /// </summary>
    public void LoadUrl()
    {
        // Keeps a second view from being created while _webView is still set.
        if (_webView != null)
        {
            //先检查以防重复加载
            return;
        }
        //创建WebView对象

        _webView = CreateWebView();

        //设置显示的URL地址

        _webView.url = webviewdata.url;

        //设置显示的Web区域

        _webView.insets = new UniWebViewEdgeInsets(webviewdata.top, webviewdata.left, webviewdata.bottom, webviewdata.right);


        //绑定OnReceivedMessage事件来接收来自页面的消息

        _webView.OnReceivedMessage += OnReceivedMessage;

        //设置WebView加载Web页面时不自动弹出转菊花

        _webView.SetShowSpinnerWhenLoading(false);

        //设置WebView的返回按钮为不可用

        _webView.backButtonEnable = false;

        //加载并显示WebView

        _webView.Load();

        _webView.Show();

    }

    /// <summary>
    /// 原始材料
    /// </summary>
    public void ORM()
    {
        //创建一个空消息

        UniWebViewMessage message = new UniWebViewMessage();

        //创建一个空的WebView

        UniWebView webView = new UniWebView();

        //触发WebView的OnReceivedMessage

        OnReceivedMessage(webView, message);
    }

    //Web消息处理函数

    //web消息触发UnityWebView的对象

    //具体的UniWebView对调的消息

    //消息存储了消息的协议（Scheme），主机（Host）

    //路径（Path）参数序列（Args）和原始消息字符串（RawMessage）

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        Debug.Log("接收" + message.path);
        // Every message, whatever its path, goes to the same action from WebViewData.
        webviewdata.action(message);
    }

    /// <summary>
    /// 创建Web的父物体
    /// </summary>
    /// <returns></returns>
    private UniWebView CreateWebView()
    {
        //默认情况下WebView将被创建为一个新物体挂在场景中Name=WebView
        GameObject webViewGameObject = GameObject.Find("WebView");
        // An existing object named WebView is reused, so each new view adds one more UniWebView
        // component to it.
        if (webViewGameObject == null)
        {
            webViewGameObject = new GameObject("WebView");
        }
        //在GameObject上添加UniWebView
        UniWebView webView = webViewGameObject.AddComponent<UniWebView>();
        webView.toolBarShow = true;
        return webView;
    }

    /// <summary>
    /// 启动时提示支持的平台
    /// </summary>
    void Start()
    {
        Debug.LogWarning(
            "UniWebView only works on iOS/Android/WP8. " +
            "Please switch to these platforms in Build Settings."
        );
    }

    /// <summary>
    /// 关闭Web页面
    /// </summary>
    public void CloseWebView()
    {
        if (_webView != null)
        {
            //进入退出动画（渐变消失）

            _webView.Hide();

            //获取物体并销毁它

            Object.Destroy(_webView.gameObject);
        }
    }

    public UniWebView _webView;
}
