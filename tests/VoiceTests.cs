/*
 * Tests for voice recording and messaging, driving a RecordBtnManager through simulated pointer
 * presses and frame steps. Scene stubs both Java queries to answer "1", starts background music,
 * builds a page with four dot images, and wires every callback to append a token to calls. The
 * tests then check the order of those tokens, the dot colours, the pausing of background music,
 * the saved recording, and how messages built by id are queued.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using YunvaIM;

public class VoiceTests : GameTest
{
    const string Java = "com.example.renrerel.UpdateVersion";
    AudioSource bg;
    Image[] dots;
    /// <summary>
    /// Each callback appends its token and a space, so one string records the order of all calls.
    /// </summary>
    string calls = "";

    RecordBtnManager Scene()
    {
        AndroidJavaObject.Answer(Java, "Getyuyin", _ => "1");
        AndroidJavaObject.Answer(Java, "GetStorage", _ => "1");
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_bg", 1);
        bg = SoundTests.Scene()[0];
        SoundTests.Clip("Music/bg", 60);
        SoundManger.instance.PlaySound_BG("Music", "bg");
        Transform page = new GameObject("yuyinPage").transform;
        Transform p = Program.Child(page, "panel");
        Program.Child(p, "title");
        p = Program.Child(p, "dots");
        dots = Enumerable.Range(1, 4).Select(i => Program.Child(p, i.ToString(), typeof(Image)).GetComponent<Image>()).ToArray();
        RecordBtnManager b = Program.Child(page, "record", typeof(RecordBtnManager)).GetComponent<RecordBtnManager>();
        b.ShowRecordingFunction = () => calls += "show ";
        b.HideChatPanel = () => calls += "hide ";
        b.CancelRecordingFunction = () => calls += "cancel ";
        YaYaRecordManger.instance.SendRecordFunciton = () => calls += "send ";
        return b;
    }

    /// <summary>
    /// Presses at y, holds for the given number of frames, then releases at upY and runs one more
    /// frame so the release is processed.
    /// </summary>
    void Press(RecordBtnManager b, float y, float upY, int frames)
    {
        Input.mousePosition = new Vector3(0, y);
        b.OnPointerDown(null);
        Frames(frames);
        Input.mousePosition = new Vector3(0, upY);
        b.OnPointerUp(null);
        Frames(1);
    }

    [Fact]
    public void RecordSendAndPlay()
    {
        RecordBtnManager b = Scene();
        YaYaRecordManger r = YaYaRecordManger.instance;
        Input.mousePosition = new Vector3(0, 100);
        b.OnPointerDown(null);
        Assert.Equal("show ", calls);
        Assert.False(bg.isPlaying);
        // Holding for 11 frames lights the first two dots green and, as asserted below, gives a
        // RecordTime of 1100.
        Frames(11);
        Assert.Equal(new[] { Color.green, Color.green, Color.white, Color.white }, dots.Select(d => d.color));
        // Releasing 290 units above the press sends, while the next test shows that 301 units
        // above cancels.
        Input.mousePosition = new Vector3(0, 390);
        b.OnPointerUp(null);
        Frames(1);
        Assert.Equal("show hide send ", calls);
        Assert.All(dots, d => Assert.Equal(Color.white, d.color));
        Assert.True(bg.isPlaying);
        string file = new Uri(r.RecordPath).LocalPath;
        Assert.StartsWith(Application.persistentDataPath, file);
        Assert.Equal(6 + 55, new FileInfo(file).Length);
        Assert.Equal(1100u, YaYaRecordManger.RecordTime);

        r.SetUserInfo(7, "ann");
        string log = Console(() =>
        {
            r.StartCoroutine(r.StartInitAndLogin());
            r.PlayRecord(r.RecordPath);
            r.PlayRecord(file + ".x");
            Frames(1);
        });
        Assert.Contains("登录成功，昵称:ann,用户id:7", log);
        Assert.Contains("播放成功", log);
        Assert.Contains("播放失败", log);
    }

    [Fact]
    public void CancelRefusalAndRemovedCallbacks()
    {
        RecordBtnManager b = Scene();
        // This drag of 301 units cancels, so no recording path is kept.
        Press(b, 100, 401, 3);
        Assert.Equal("show cancel hide ", calls);
        Assert.Empty(YaYaRecordManger.instance.RecordPath);

        calls = "";
        foreach (string refused in new[] { "Getyuyin", "GetStorage" })
        {
            // Only one query refuses at a time, and it is restored afterwards, so each refusal is
            // tested on its own. A refused press fires no callback and leaves the music playing.
            AndroidJavaObject.Answer(Java, refused, _ => "0");
            Press(b, 100, 100, 3);
            AndroidJavaObject.Answer(Java, refused, _ => "1");
        }
        Assert.Equal("", calls);
        Assert.True(bg.isPlaying);

        // After the removal only send is still heard, because that callback belongs to
        // YaYaRecordManger. The cancelled press adds nothing.
        b.RemoveAllFunction();
        Press(b, 100, 401, 3);
        Press(b, 100, 100, 3);
        Assert.Equal("send ", calls);
    }

    [Fact]
    public void MessagesByIdAreTypedAndQueued()
    {
        // GetMsg enqueues every message it builds, so the queue starts empty to pair each id with
        // its own event.
        YunVaImInterface.eventQueue.Clear();
        foreach (ProtocolEnum id in Enum.GetValues<ProtocolEnum>())
        {
            YunvaMsgBase msg = YunvaMsgBase.GetMsg((uint)id, 0u);
            // The class name must equal the enum name with underscores removed, compared without
            // case.
            Assert.Equal(id.ToString().Replace("_", ""), msg.GetType().Name, true);
            InvokeEventClass e = YunVaImInterface.eventQueue.Dequeue();
            Assert.Equal((id, msg), (e.eventType, e.dataObj));
        }
        // An unknown id gives null and enqueues nothing.
        Assert.Null(YunvaMsgBase.GetMsg(99, 0u));
        Assert.Empty(YunVaImInterface.eventQueue);
        YunVaImInterface.Answer(ProtocolEnum.IM_RECORD_STOP_RESP, 1500u, "a.amr");
        ImRecordStopResp stop = (ImRecordStopResp)YunVaImInterface.eventQueue.Dequeue().dataObj;
        Assert.Equal((1500u, "a.amr"), (stop.time, stop.strfilepath));
    }
}
