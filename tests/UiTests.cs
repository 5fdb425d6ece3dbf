/*
 * Checks assorted UI pieces: QR drawing and decoding, texture pasting and copying, the web view
 * wrapper, and toasts and the escape key on ProjectSetting. It also covers message buttons and
 * toggles, cards, a slider knob, a recycling grid, and touch and shake gestures. Decode reads QR
 * images back with ZXing, and Fill builds solid-colour textures. Setting creates the Top toast
 * template and the Center parent that toasts appear under. Each test sets Input and Application
 * state directly and advances time with Frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZXing;

public class UiTests : GameTest
{
    static readonly PointerEventData E = new PointerEventData(null);
    const string Content = "http://127.0.0.1/码";

    /// <summary>
    /// Builds Gray8 luminance from the green channel, flipping rows because Unity pixel rows start
    /// at the bottom while the reader expects the top row first. For example, with w 200, i 0 reads
    /// pixel (h - 1) * 200. Returns null when nothing decodes.
    /// </summary>
    static string Decode(Texture2D t)
    {
        Color32[] p = t.GetPixels32();
        int w = t.width, h = t.height;
        byte[] g = new byte[w * h];
        for (int i = 0; i < g.Length; i++)
            g[i] = p[(h - 1 - i / w) * w + i % w].g;
        BarcodeReaderGeneric r = new BarcodeReaderGeneric();
        r.Options.TryHarder = true;
        return r.Decode(new RGBLuminanceSource(g, w, h, RGBLuminanceSource.BitmapFormat.Gray8))?.Text;
    }

    static Texture2D Fill(int w, int h, Color c)
    {
        Texture2D t = new Texture2D(w, h);
        t.SetPixels32(Enumerable.Repeat((Color32)c, w * h).ToArray());
        return t;
    }

    [Fact]
    public void QrCodeDecodesBack()
    {
        Texture2D t = QRcodeDraw.ShowCode(Content, 200, 200);
        Assert.Equal((200, 200), (t.width, t.height));
        Assert.Equal(Content, Decode(t));
        Texture2D icon = Fill(30, 30, new Color(1, 0, 0));
        t = QRcodeDraw.CreateQRImage(Content, 200, 200, icon);
        // The icon is drawn over the centre, so the middle pixel is red, yet the code must still
        // decode.
        Assert.Equal(new Color(1, 0, 0), t.GetPixel(100, 100));
        Assert.Equal(Content, Decode(t));
        // A longer text in a non-square 300 by 200 image must decode too.
        string text = "http://127.0.0.1/" + new string('q', 23);
        t = QRcodeDraw.CreateQRImage(text, 300, 200, Fill(20, 20, new Color(1, 0, 0)));
        Assert.Equal(text, Decode(t));
    }

    [Fact]
    public void QrPastedAndCopied()
    {
        Texture2D bg = Fill(100, 100, Color.white), code = Fill(20, 20, Color.green);
        code.SetPixel(0, 0, Color.black);
        // The assertions place the 20 by 20 code with its corner at (50, 55), so it covers x 50 to
        // 69 and y 55 to 74; pixels just outside stay white, and bg itself is left unchanged.
        Texture2D mix = QRcodeDraw.MixImagAndQRCode(bg, code, 10, 5);
        Assert.Equal(Color.black, mix.GetPixel(50, 55));
        Assert.Equal(Color.green, mix.GetPixel(69, 74));
        Assert.Equal(Color.white, mix.GetPixel(70, 75));
        Assert.Equal(Color.white, mix.GetPixel(49, 54));
        Assert.Equal(Color.white, bg.GetPixel(60, 60));
        // TextureToTexture2D must copy every pixel and then restore whatever RenderTexture was
        // active.
        RenderTexture rt = new RenderTexture(1, 1, 0);
        RenderTexture.active = rt;
        Texture2D copy = QRcodeDraw.TextureToTexture2D(mix);
        Assert.Equal(mix.GetPixels32(), copy.GetPixels32());
        Assert.Same(rt, RenderTexture.active);
    }

    [Fact]
    public void WebViewShowsClosesAndReopens()
    {
        List<string> got = new List<string>();
        WebViewData d = new WebViewData { url = "http://127.0.0.1/p", top = 1, left = 2, bottom = 3, right = 4, action = m => got.Add(m.path + m.args["k"]) };
        WebViewInit w = new WebViewInit(d);
        // A second LoadUrl while the view is open must not add a second UniWebView.
        w.LoadUrl();
        UniWebView v = w._webView;
        w.LoadUrl();
        Assert.Single(GameObject.Find("WebView").GetComponents<UniWebView>());
        Assert.True(v.shown && !v.backButtonEnable);
        Assert.Equal(d.url, v.loadedUrl);
        Assert.Equal((1, 2, 3, 4), (v.insets.top, v.insets.left, v.insets.bottom, v.insets.right));
        // A page message reaches action with its path and args, here close and k=1.
        v.ReceiveMessage("app://close?k=1");
        Assert.Equal("close1", got.Single());
        // CloseWebView hides the view at once and destroys it by the next frame; v == null relies
        // on Unity's comparison for destroyed objects. LoadUrl then creates a new, shown view.
        w.CloseWebView();
        Assert.False(v.shown);
        Frames(1);
        Assert.True(v == null);
        w.LoadUrl();
        Assert.True(w._webView != null && w._webView.shown);
    }

    /// <summary>
    /// Builds the inactive Top/toast template with a Text child, plus an empty Center; the toast is
    /// looked up by these names and shown under Center.
    /// </summary>
    static ProjectSetting Setting(out Transform center)
    {
        Transform toast = Program.Child(new GameObject("Top").transform, "toast", typeof(Image));
        Program.Child(toast, "Text", typeof(Text));
        toast.gameObject.SetActive(false);
        center = new GameObject("Center").transform;
        return new GameObject("ProjectSetting").AddComponent<ProjectSetting>();
    }

    [Fact]
    public void ToastFadesAway()
    {
        // The toast under Center shows the text and is partly faded by frame 15 (alpha 0.7 to
        // 0.8). It is gone by frame 21, while the template stays.
        ProjectSetting s = Setting(out Transform center);
        s.Toast(center, "hi");
        Frames(15);
        Text text = center.GetChild(0).Find("Text").GetComponent<Text>();
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.Equal("hi", text.text);
        Assert.InRange(text.color.a, 0.7f, 0.8f);
        Frames(6);
        Assert.Equal(0, center.childCount);
        Assert.NotNull(GameObject.Find("Top").transform.Find("toast"));
        s.SetHeng();
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        s.SetShu();
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        // Each call stores its argument in PlayerPrefs, under QQ_Info and PhotoUrl.
        s.GetQQMessage("qq");
        s.GetPhotoUrl("p.png");
        Assert.Equal(("qq", "p.png"), (PlayerPrefs.GetString("QQ_Info"), PlayerPrefs.GetString("PhotoUrl")));
    }

    [Fact]
    public void EscapeGoesBackOrQuitsOnSecondPress()
    {
        ProjectSetting s = Setting(out Transform center);
        bool handled = true;
        int backs = 0;
        // When BackPageAction returns true, escape is consumed with no toast. When it returns
        // false, escape shows one toast, a press 26 frames later still does not quit, and a press
        // 6 frames after that requests quit.
        s.BackPageAction = () => { backs++; return handled; };
        Action press = () => { Input.PressKey(KeyCode.Escape); Frames(1); };
        press();
        Assert.Equal((1, 0), (backs, center.childCount));
        handled = false;
        press();
        Assert.Equal(1, center.childCount);
        Frames(25);
        press();
        Assert.Equal(1, center.childCount);
        Assert.False(EngineHost.QuitRequested);
        Frames(5);
        press();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ButtonsAndToggles()
    {
        List<object> log = new List<object>();
        UIMessageButton b = new GameObject("b").AddComponent<UIMessageButton>();
        OnMessageClick m = log.Add;
        Action a = () => log.Add("a");
        b.onClick.AddListener(() => log.Add("click"));
        // Duplicate registrations must be ignored: m fires once with m1, and a fires once.
        b.AddClickEvent(m, "m1");
        b.AddClickEvent(m, "m2");
        b.AddClickEvent(a);
        b.AddClickEvent(a);
        b.OnPointerClick(E);
        b.RemoveClickEvent(m);
        b.OnPointerClick(E);
        b.interactable = false;
        b.OnPointerClick(E);
        b.interactable = true;
        b.AddClickEvent(o => b.RemoveClickEvents());
        b.AddClickEvent(m, "m3");
        // On this click only onClick logs: the handler calling RemoveClickEvents keeps a and m3
        // from logging.
        b.OnPointerClick(E);
        Assert.Equal(new object[] { "click", "m1", "a", "click", "a", "click" }, log);

        UIMessageToggle t = new GameObject("t").AddComponent<UIMessageToggle>();
        // The select callback must already see the toggle switched on.
        t.AddSelectEvent(o => log.Add(o + ":" + t.isOn), "x");
        t.OnPointerClick(E);
        Assert.Equal("x:True", log.Last());

        GameObject go = new GameObject("s", typeof(ScrollRect));
        RectTransform content = (RectTransform)Program.Child(go.transform, "c", typeof(ToggleGroup), typeof(GridLayoutGroup));
        go.GetComponent<ScrollRect>().content = content;
        UIScrollToggle s = go.AddComponent<UIScrollToggle>();
        s.toggle_prefab = t;
        // In the ToggleGroup only the last toggle added as on stays on.
        s.AddToggle("a", true);
        s.AddToggle("b");
        s.AddToggle("c", true);
        Assert.Equal(3, content.childCount);
        Assert.Equal(new[] { false, false, true }, s.toggles.Select(x => x.isOn));
        // After ResetPos and one frame, content's y is back to 0; RemoveToggle drops the list
        // entry at once and the child object by that frame.
        content.sizeDelta = new Vector2(0, 1000);
        content.anchoredPosition = new Vector2(0, 500);
        s.ResetPos();
        s.RemoveToggle(s.toggles[0]);
        Assert.Equal(2, s.toggles.Count);
        Frames(1);
        Assert.Equal((0f, 2), (content.anchoredPosition.y, content.childCount));
    }

    [Fact]
    public void CardsRiseSortAndForward()
    {
        List<string> log = new List<string>();
        PokerCard card = new GameObject("c").AddComponent<PokerCard>();
        // Two clicks log up then down, yet three frames later the card sits at y 20. Pointer
        // enters, the second one in the Windows editor, bring it to 0 with no further callbacks.
        card.Init("u", u => log.Add("up" + u), u => log.Add("down" + u));
        card.OnPointerClick(E);
        card.OnPointerClick(E);
        Frames(3);
        Assert.Equal(20, card.transform.localPosition.y);
        card.OnPointerEnter(E);
        Frames(3);
        Application.platform = RuntimePlatform.WindowsEditor;
        card.OnPointerEnter(E);
        Frames(3);
        Assert.Equal(0, card.transform.localPosition.y);
        Assert.Equal(new[] { "upu", "downu" }, log);

        List<PokerCard> cards = new[] { 3, 5, 4 }.Select(v =>
        {
            PokerCard p = new GameObject("p").AddComponent<PokerCard>();
            p.CardUid = new Dictionary<string, int> { { "a", v } };
            return p;
        }).ToList();
        // Sorting orders cards by the a value in CardUid, highest first: 3, 5, 4 becomes 5, 4, 3.
        cards.Sort();
        Assert.Equal(new[] { 5, 4, 3 }, cards.Select(p => ((Dictionary<string, int>)p.CardUid)["a"]));

        TTT_BaseCardClickFunction f = new GameObject("f").AddComponent<TTT_BaseCardClickFunction>();
        f.PointDown = () => log.Add("d");
        f.PointUp = () => log.Add("u");
        // Down and up forward to PointDown and PointUp, logged after the two card entries.
        f.OnPointerDown(E);
        f.OnPointerUp(E);
        Assert.Equal("du", log[2] + log[3]);
    }

    [Fact]
    public void SliderKnobReportsWithinRange()
    {
        List<float> got = new List<float>();
        TTT_SpecialAddBisePanel_slideBtn_Manager k = new GameObject("k").AddComponent<TTT_SpecialAddBisePanel_slideBtn_Manager>();
        k.CallBack = got.Add;
        // Reports follow movement since the drag began and are clamped. The first drag reports 0.5
        // and then 1 once the mouse is at 1000. The second drag, from 1000 down to 870, reports
        // 0.5. After Init the knob sits at y -130 and reports 0, both when still and when pulled
        // far below.
        k.Init();
        k.OnPointerDown(E);
        Input.mousePosition = new Vector3(0, 130);
        Frames(1);
        Input.mousePosition = new Vector3(0, 1000);
        Frames(1);
        k.OnPointerUp(E);
        Frames(1);
        k.OnPointerDown(E);
        Input.mousePosition = new Vector3(0, 870);
        Frames(1);
        k.OnPointerUp(E);
        k.Init();
        Assert.Equal(-130, k.transform.localPosition.y);
        k.OnPointerDown(E);
        Frames(1);
        Input.mousePosition = new Vector3(0, -1000);
        Frames(1);
        Assert.Equal(new[] { 0.5f, 1, 0.5f, 0, 0 }, got);
    }

    [Fact]
    public void GridRecyclesRowsBothWays()
    {
        GameObject go = new GameObject("g");
        RectTransform item = (RectTransform)Program.Child(go.transform, "Item");
        item.sizeDelta = new Vector2(100, 100);
        Program.Child(item, "Text", typeof(Text));
        RectTransform view = (RectTransform)Program.Child(go.transform, "v", typeof(ScrollRect));
        view.sizeDelta = new Vector2(300, 500);
        RectTransform content = (RectTransform)Program.Child(view, "c");
        view.GetComponent<ScrollRect>().content = content;
        MyScrollViewControllerB c = go.AddComponent<MyScrollViewControllerB>();
        c._scrollRect = view.GetComponent<ScrollRect>();
        c._viewRect = view;
        c._content = content;
        c._itemPadding = new RectOffset(10, 10, 10, 10);
        Func<string[]> labels = () => Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).Find("Text").GetComponent<Text>().text).ToArray();
        Frames(1);
        // One frame after setup, 27 item objects exist, labelled 0 to 26.
        Assert.Equal(Enumerable.Range(0, 27).Select(i => i.ToString()), labels());
        Assert.Equal(new Vector2(0, -240), content.GetChild(4).GetComponent<RectTransform>().anchoredPosition);
        // At each scroll position, going down and back up, the same objects are reused so their
        // labels become the 27 consecutive indices from first.
        foreach ((float y, int first) in new[] { (960f, 15), (1440f, 27), (960f, 15), (480f, 3), (0f, 0) })
        {
            content.anchoredPosition = new Vector2(0, y);
            Frames(1);
            Assert.Equal(Enumerable.Range(first, 27), labels().Select(int.Parse).OrderBy(n => n));
        }
    }

    /// <summary>
    /// A touch at (x, 0) with the given phase, Moved by default.
    /// </summary>
    static Touch T(float x, TouchPhase p = TouchPhase.Moved) => new Touch { position = new Vector2(x, 0), phase = p };

    [Fact]
    public void SpinPinchAndShake()
    {
        Transform r = new GameObject("r").AddComponent<SuperScrollView.RotateScript>().transform;
        r.GetComponent<SuperScrollView.RotateScript>().speed = 90;
        Transform g = new GameObject("g").AddComponent<Gesture>().transform;
        List<float> scales = new List<float>();
        // The first touch stays at x 0 while the second begins at 100, so scale follows the
        // distance ratio: 300 gives 3 and 200 gives 2, and 0 leaves it at 2.
        foreach (float x in new[] { 100f, 300, 200, 0 })
        {
            Input.SetTouches(T(0), T(x, x == 100 ? TouchPhase.Began : TouchPhase.Moved));
            Frames(1, 0.25f);
            scales.Add(g.localScale.x);
        }
        Assert.Equal(new[] { 1f, 3, 2, 2 }, scales);
        // Four frames of 0.25 s at speed 90 give 4 × 0.25 × 90 = 90 degrees.
        Assert.Equal(90, r.localEulerAngles.z);

        int shakes = 0;
        new GameObject("s").AddComponent<ShakePhone>().ShakeAction = () => shakes++;
        // An acceleration of 2 on y for two frames, then 2.5 for one frame, must count as a single
        // shake.
        Input.acceleration = new Vector3(0, 2, 0);
        Frames(2);
        Input.acceleration = new Vector3(0, 2.5f, 0);
        Frames(1);
        Assert.Equal(1, shakes);
    }
}
