/*
 * Downloads sprites, textures and raw bytes through Unity coroutines, and sends encrypted GET and
 * POST calls whose JSON replies are published to listeners rather than returned. RequestGet and
 * RequestPost build URLs as UrlDomain/token/action, with the token from GetToken and the payload
 * encrypted by Encode. Their replies go through DoRequestData or PostUrl into the shared
 * dataService, under keys suffixed with BDLauncher.LoadDllExtraPath. The remaining request methods
 * pass the raw response text straight to a caller's callback. Every public method only starts a
 * coroutine and returns at once, so any result arrives in a later frame.
 */
using BDFramework;
using BDFramework.ResourceMgr;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class HttpHelper : MonoSingleton<HttpHelper>
{

    /// <summary>
    /// Prefix for every API URL. A slash is inserted after it, so a trailing slash here yields a
    /// double slash; it must be set before RequestGet or RequestPost.
    /// </summary>
    public static string UrlDomain;
    public void GetSprite(string sUrl, System.Action<Sprite> action)
    {
        // A null or empty URL is ignored silently, and the callback never runs.
        if (string.IsNullOrEmpty(sUrl))
        {
            return;
        }
        StartCoroutine(DoGetSpirt(sUrl, action));
    }
    /// <summary>
    /// Polls the download once per frame. On failure it waits one second and starts a fresh
    /// coroutine with retry decremented, so with the default of 3 a URL gets up to four attempts.
    /// The failed run still reaches the texture check below, which its error skips, so the callback
    /// fires at most once, from the attempt that succeeds.
    /// </summary>
    IEnumerator DoGetSpirt(string sUrl, Action<Sprite> action, int retry = 3)
    {
        var www = new WWW(sUrl);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.Log("www.error:" + www.error);
            if (retry > 0)
            {
                yield return new WaitForSeconds(1);
                StartCoroutine(DoGetSpirt(sUrl, action, retry - 1));
            }
        }
        Texture2D texture;
        if (www.error == null && (texture = www.texture) != null)
        {
            // The rect covers the whole texture, and pivot Vector2.zero puts the sprite's origin
            // at its bottom-left corner.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            action(sprite);
        }

    }
    /// <summary>
    /// Shared publisher for both API coroutines. Listeners must subscribe to the "NetData" service
    /// using exactly the key strings built below.
    /// </summary>
    DataListenerService dataService = DataListenerServer.Create("NetData");
    public void GetPIC(string sUrl, Action<Texture2D> action)
    {
        if (string.IsNullOrEmpty(sUrl))
        {
            return;
        }
        StartCoroutine(DoGetPIC(sUrl, action));
    }
    /// <summary>
    /// Same per-frame polling as DoGetSpirt but with no retry: a single failure is logged and the
    /// callback is never invoked.
    /// </summary>
    IEnumerator DoGetPIC(string sUrl, Action<Texture2D> action)
    {
        var www = new WWW(sUrl);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.Log("www.error:" + www.error);
        }
        Texture2D texture;
        if (www.error == null && (texture = www.texture) != null)
        {
            action(texture);
        }

    }
    public void GetFiles(string sUrl, Action<byte[]> action)
    {
        if (string.IsNullOrEmpty(sUrl))
        {
            return;
        }
        StartCoroutine(DoGetDownloadFiles(sUrl, action));
    }
    /// <summary>
    /// Hands over the raw response bytes without decoding; a failed download is only logged.
    /// </summary>
    IEnumerator DoGetDownloadFiles(string sUrl, Action<byte[]> action)
    {
        var www = new WWW(sUrl);
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (www.error != null)
        {
            Debug.Log("www.error:" + www.error);
        }
        if (www.error == null && www.bytes != null)
        {
            action(www.bytes);
        }
    }
    #region 网络数据分发处理

    /// <summary>
    /// 编码
    /// </summary>
    /// <param name="str"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public string Encode(string str, string key)
    {
        // Encrypts the UTF-8 bytes of str with DES, in the default CBC mode with PKCS7 padding,
        // using the first eight ASCII characters of key as both key and IV. It returns the
        // ciphertext as lowercase hex, two characters per byte. key needs at least eight
        // characters or Substring throws. Example: a 3-byte input pads to one 8-byte block, giving
        // 16 hex characters, while an 8-byte input gains a full padding block and gives 32.
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = System.Text.Encoding.ASCII.GetBytes(key.Substring(0, 8));
        des.IV = System.Text.Encoding.ASCII.GetBytes(key.Substring(0, 8));
        byte[] inputBytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(str);

        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
        cs.Write(inputBytes, 0, inputBytes.Length);
        // Writes the padded final block; without it the last block would be missing from ms.
        cs.FlushFinalBlock();

        StringBuilder sb = new StringBuilder();
        foreach (byte b in ms.ToArray())
        {
            sb.AppendFormat("{0:X2}", b);
        }
        ms.Close();
        return sb.ToString().ToLower();

    }

    //根据时间随机生成token
    public string GetToken()
    {
        // Interleaves digits of the local time, in MMddHHmm form, with random numbers into an
        // 18-character string. The parts are r, two digits of the date, 10..98, 111..998, r+1,
        // 1111..9998, further time digits, r+2 and another date digit. Example: at 03-14 09:27 the
        // time string is "03140927", so index 3 is '4', index 0 is '0' and index 7 is '7'.
        string timeString = DateTime.Now.ToString("MMddHHmm");
        // Seeding from a fresh Guid hash keeps two calls in the same clock tick from producing the
        // same sequence.
        System.Random random = new System.Random(Guid.NewGuid().GetHashCode());
        // r is 0..7, so r+1 and r+2 stay single digits and the token length stays fixed.
        int r = random.Next(0, 8);
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}", r, timeString[3],
            random.Next(10, 99), timeString[0], random.Next(111, 999), r + 1,
            random.Next(1111, 9999), timeString[1], timeString[5], timeString[7], r + 2, timeString[2]);
    }

    /// <summary>
    /// 请求实现
    /// </summary>
    private static WWWForm CreatePostData(Dictionary<string, object> formData)
    {

        WWWForm form = new WWWForm();
        if (formData != null && formData.Count > 0)
        {
            foreach (var kvp in formData)
            {
                if (kvp.Value is byte[])
                {
                    form.AddBinaryData(kvp.Key, kvp.Value as byte[]);
                }
                else
                {
                    form.AddField(kvp.Key, kvp.Value.ToString());
                }
            }
        }
        return form;
    }

    public void RequestGet(string Action, string Code)
    {
        // The encrypted Code forms the whole query string with no parameter name. The reply is
        // published under ReceiveApiMessage plus the path suffix.
        var url = string.Format("{0}/{1}/{2}?{3}", UrlDomain, GetToken(), Action, Encode(Code, "YOUR_KEY"));
        Debug.LogError(url);
        StartCoroutine(DoRequestData(url));
    }
    //post方式2
    public void RequestPost(string Action, string Code = null, Transform transform = null)
    {
        var url = string.Format("{0}/{1}/{2}", UrlDomain, GetToken(), Action);
        WWWForm postData = new WWWForm();
        // The ids field is added only for a non-empty Code; otherwise the POST body carries no
        // fields.
        if (!string.IsNullOrEmpty(Code))
            postData.AddField("ids", Encode(Code, "YOUR_KEY"));
     
        // transform is used only to tag the reply, which picks the key it is published under.
        StartCoroutine(PostUrl(url, postData, transform));
    }
    IEnumerator PostUrl(string url, WWWForm postData, Transform transform = null)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // The offline toast looks up a GameObject named Center. The request is still sent
            // afterwards, and its failure is handled by the error branch.
            ProjectSetting.instance.Toast(GameObject.Find("Center").transform, "网络断开,请打开网络链接！");
        }
        using (UnityWebRequest uwr = UnityWebRequest.Post(url, postData))
        {
            // Ten-second limit on the whole request.
            uwr.timeout = 10;
            yield return uwr.SendWebRequest();
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.Log(string.Format("=======================ReceiveApiError{0}", BDLauncher.LoadDllExtraPath));
                dataService.SetData(string.Format("ReceiveApiError{0}", BDLauncher.LoadDllExtraPath), uwr.error);
            }
            else
            {
                if (!string.IsNullOrEmpty(uwr.downloadHandler.text))
                {
                    BDebug.Log(string.Format("数据分发：{0}", uwr.downloadHandler.text), "#00EEEE");
                    var result = JsonConvert.DeserializeObject<ApiResult>(uwr.downloadHandler.text);
                    // Code 998 is checked before transform, so it is published under
                    // ErrorLoginmain, with no path suffix, even for calls that passed a transform.
                    if (result.ReturnCode == 998)
                    {
                        dataService.SetData("ErrorLoginmain", result);
                    }
                    else if (transform == null)
                    {
                        dataService.SetData(string.Format("ReceiveApiMessage1{0}", BDLauncher.LoadDllExtraPath), result);
                    }
                    else
                    {
                        // Pairing the transform with the result lets a listener tell which
                        // caller's request this reply answers.
                        dataService.SetData(string.Format("ReceiveApiMessage2{0}", BDLauncher.LoadDllExtraPath), new KeyValuePair<Transform, ApiResult>(transform, result));
                    }
                }
                else
                {
                    // An empty body publishes nothing, so listeners waiting for this reply get no
                    // notice.
                    BDebug.Log("无返回数据", "#00EEEE");
                }
            }
        }
    }
    /// <summary>
    /// Same offline toast and timeout as PostUrl. Here the body is deserialized without an empty
    /// check and there is no 998 routing, so each parsed reply goes to ReceiveApiMessage plus the
    /// path suffix.
    /// </summary>
    IEnumerator DoRequestData(string URL)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ProjectSetting.instance.Toast(GameObject.Find("Center").transform, "网络断开,请打开网络链接！");
        }
        using (UnityWebRequest uwr = UnityWebRequest.Get(URL))
        {
            uwr.timeout = 10;
            yield return uwr.SendWebRequest();
            if (uwr.isHttpError || uwr.isNetworkError)
            {
                Debug.LogError(uwr.error);
                dataService.SetData(string.Format("ReceiveApiError{0}", BDLauncher.LoadDllExtraPath), uwr.error);
            }
            else
            {
                BDebug.Log(string.Format("数据分发：{0}", uwr.downloadHandler.text), "#00EEEE");
                var result = JsonConvert.DeserializeObject<ApiResult>(uwr.downloadHandler.text);
                dataService.SetData(string.Format("ReceiveApiMessage{0}", BDLauncher.LoadDllExtraPath), result);
            }
        }
    }
    #endregion



    public void RequestData(string URL, System.Action<string> action)
    {
        // Removes every space rather than encoding it, e.g. "a b.txt" becomes "ab.txt".
        string url = URL.Replace(" ", string.Empty);
        StartCoroutine(DoRequestData(url, action));
    }

    /// <summary>
    /// On failure the callback receives the literal string "error", so a caller cannot tell it from
    /// a body whose text is exactly that.
    /// </summary>
    IEnumerator DoRequestData(string URL, Action<string> action)
    {
        WWW www = new WWW(URL);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("http error:" + www.error);
            action("error");
        }
        else
        {
            action(www.text);

        }
    }
    public void RequestPostData(string URL, System.Action<object> action, Dictionary<object, object> _dic)
    {
        StartCoroutine(DoRequestPostData(URL, action, _dic));
    }
    IEnumerator DoRequestPostData(string URL, Action<object> action, Dictionary<object, object> _dic)
    {
        WWWForm form = new WWWForm();

        foreach (var item in _dic)
        {
            // Keys are cast to string, so a non-string key throws InvalidCastException.
            // Convert.ToString turns a null value into an empty field.
            form.AddField((string)item.Key, Convert.ToString(item.Value));
        }
        WWW www = new WWW(URL, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("http error:" + www.error);
            action("error");
        }
        else
        {
            action(www.text);

        }
    }

    /// <summary>
    /// Same as RequestData except the URL keeps its spaces.
    /// </summary>
    public void GetTxtText(string URL, Action<string> action)
    {
        StartCoroutine(DoRequestData(URL, action));
    }
}
