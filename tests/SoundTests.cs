/*
 * Checks the five AudioSource channels of SoundManger: volumes from saved settings, which channel
 * each Play method uses, and a temporary sound object for chat voice. It also checks how
 * StopAllAudio silences playback and RefuseAllSound brings it back. Clip registers a clip under a
 * Resources path. Scene adds the five sources before the SoundManger component and returns them in
 * order.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    internal static AudioClip Clip(string path, int seconds)
    {
        // Length is seconds * 100 samples at 100 Hz, so 2 gives 200 samples, a 2-second clip.
        AudioClip c = AudioClip.Create(path, seconds * 100, 1, 100, false);
        Resources.Register(path, c);
        return c;
    }

    internal static AudioSource[] Scene()
    {
        GameObject go = new GameObject("SoundManger");
        for (int i = 0; i < 5; i++)
            go.AddComponent<AudioSource>();
        go.AddComponent<SoundManger>();
        return go.GetComponents<AudioSource>();
    }

    [Fact]
    public void ChannelsPlayClipsByFolderAndName()
    {
        AudioClip bg = Clip("Music/bg", 60), hit = Clip("Fx/hit", 1);
        AudioSource[] s = Scene();
        // Default volumes are 1 for source 0 and 0.5 for the other four, and the yinxiao2 switch
        // defaults to on.
        Assert.Equal(new[] { 1f, .5f, .5f, .5f, .5f }, System.Array.ConvertAll(s, a => a.volume));
        Assert.Equal(1, PlayerPrefs.GetInt("localSoundSwitch_audioSource_yinxiao2"));
        SoundManger.instance.PlaySound_BG("Music", "bg");
        SoundManger.instance.PlaySound_shengyin("Fx", "hit");
        SoundManger.instance.PlaySound_yinxiao2("Fx", "hit");
        // BG plays on source 0, shengyin on source 1 and yinxiao2 on source 4, while source 2
        // stays idle.
        Assert.Same(bg, s[0].clip);
        Assert.Same(hit, s[4].clip);
        Assert.True(s[0].isPlaying && s[1].isPlaying && s[4].isPlaying && !s[2].isPlaying);
        // StopAllAudio followed by RefuseAllSound leaves the background playing again.
        SoundManger.instance.StopAllAudio();
        SoundManger.instance.RefuseAllSound();
        Assert.True(s[0].isPlaying);

        AudioClip voice = Clip("Chat/v", 2);
        SoundManger.instance.PlayChatVoice("Chat", "v");
        AudioSource chat = GameObject.Find("sound").GetComponent<AudioSource>();
        Assert.True(chat.isPlaying && chat.clip == voice);
        // The 2-second voice object must still exist after 29 frames and be gone after 31.
        Frames(29);
        Assert.NotNull(GameObject.Find("sound"));
        Frames(2);
        Assert.Null(GameObject.Find("sound"));
    }

    [Fact]
    public void SavedSettingsAndSilenceUntilRefused()
    {
        Clip("Music/bg", 60);
        Clip("Fx/hit", 1);
        // Saved string volumes: 0.3 goes to source 0 and 0.6 to the other four.
        PlayerPrefs.SetString("yinliangyinliang", "0.3");
        PlayerPrefs.SetString("yinxiaoyinliang", "0.6");
        PlayerPrefs.SetInt("localSoundSwitch_audioSource_bg", 1);
        AudioSource[] s = Scene();
        Assert.Equal(new[] { .3f, .6f, .6f, .6f, .6f }, System.Array.ConvertAll(s, a => a.volume));
        SoundManger m = SoundManger.instance;
        m.PlaySound_BG("Music", "bg");
        // After StopAllAudio, BG, yinxiao and chat voice all stay silent and no sound object
        // appears until RefuseAllSound.
        m.StopAllAudio();
        m.PlaySound_BG("Music", "bg");
        m.PlaySound_yinxiao("Fx", "hit");
        m.PlayChatVoice("Fx", "hit");
        Assert.False(s[0].isPlaying || s[2].isPlaying);
        Assert.Null(GameObject.Find("sound"));
        m.RefuseAllSound();
        Assert.True(s[0].isPlaying);
        m.PlaySound_yinxiao("Fx", "hit");
        Assert.True(s[2].isPlaying);

        // SetBGswitch(false) saves 0 under the bg key, and the background then stays off even
        // after RefuseAllSound.
        m.SetBGswitch(false);
        Assert.Equal(0, PlayerPrefs.GetInt("localSoundSwitch_audioSource_bg"));
        m.StopAllAudio();
        m.RefuseAllSound();
        m.PlaySound_BG("Music", "bg");
        Assert.False(s[0].isPlaying);
    }
}
